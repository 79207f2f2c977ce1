// Framework: dresses the characters. It loads the list of dress items, binds to a character, prepares the
// basic dress or a random one and keeps the renderers of the dressed items. No dress items ship with this
// game, so the list is empty and every preparation is ready a frame after it is asked for.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TallenorCommon.DressOrganization
{
    public class TallenorDressController : MonoBehaviour
    {
        private static TallenorDressController mSharedController;

        // The renderer of each dressed item, by item name.
        public Dictionary<string, SkinnedMeshRenderer> mDressedSytleItemLinkedRenderers = new Dictionary<string, SkinnedMeshRenderer>();

        private List<TallenorDressStyleCategoryItemData> mStyleItemDatas;
        private List<TallenorDressStyleCategoryItemData> mWillAddedStyleItems = new List<TallenorDressStyleCategoryItemData>();
        private Dictionary<GameObject, TallenorDressStyleCategoryItemData> mRendererStyleItemDatas = new Dictionary<GameObject, TallenorDressStyleCategoryItemData>();

        private Transform mCharacterTrans;
        private string mCharacterRootBoneName;
        private bool mDressDataIsReady;
        private bool mBasicDressIsReady;
        private bool mWillAddedStyleItemsIsReady;
        private ParticleSystem mMainCharacterSuitEffect;
        private bool mDressSoundEffectDisabled;

        public static TallenorDressController SharedController
        {
            get
            {
                if (mSharedController == null)
                {
                    GameObject tObject = new GameObject("TallenorDressController");
                    DontDestroyOnLoad(tObject);
                    mSharedController = tObject.AddComponent<TallenorDressController>();
                }
                return mSharedController;
            }
        }

        public ParticleSystem MainCharacterSuitEffect
        {
            set { mMainCharacterSuitEffect = value; }
        }

        // Dressing an item plays its sound unless this is set.
        public bool DressSoundEffectDisabled
        {
            set { mDressSoundEffectDisabled = value; }
        }

        public bool AllsDressDataPrepareIsReady
        {
            get { return mDressDataIsReady; }
        }

        public bool AllBasicDressPrepareIsReady
        {
            get { return mBasicDressIsReady; }
        }

        public bool AllWillAddedStyleItemsIsReady
        {
            get { return mWillAddedStyleItemsIsReady; }
        }

        public void PrepareDressDatas()
        {
            if (!mDressDataIsReady)
            {
                StartCoroutine(LoadDressDatas());
            }
        }

        private IEnumerator LoadDressDatas()
        {
            yield return null;
            mStyleItemDatas = new List<TallenorDressStyleCategoryItemData>();
            mDressDataIsReady = true;
        }

        public void SetDressCharacter(Transform pCharacterTrans, string pRootBoneName)
        {
            mCharacterTrans = pCharacterTrans;
            mCharacterRootBoneName = pRootBoneName;
        }

        // The basic dress is the character's saved items: none without dress items.
        public void PrepareBasicDress()
        {
            mBasicDressIsReady = false;
            StartCoroutine(PrepareStyleItems(true));
        }

        // One random item of each category.
        public void PrepareRandomStyleItems(bool pKeepDressedItems)
        {
            mWillAddedStyleItemsIsReady = false;
            StartCoroutine(PrepareStyleItems(false));
        }

        private IEnumerator PrepareStyleItems(bool pBasic)
        {
            while (!mDressDataIsReady)
            {
                yield return null;
            }
            yield return null;

            mWillAddedStyleItems.Clear();
            if (pBasic)
            {
                mBasicDressIsReady = true;
                yield break;
            }

            foreach (IGrouping<string, TallenorDressStyleCategoryItemData> tCategory in mStyleItemDatas.GroupBy(pItem => pItem.StyleItemInfo.category))
            {
                List<TallenorDressStyleCategoryItemData> tItems = tCategory.ToList();
                mWillAddedStyleItems.Add(tItems[Random.Range(0, tItems.Count)]);
            }
            mWillAddedStyleItemsIsReady = true;
        }

        // Puts the dressed items on the bound character.
        public void UpdateStyleItems(bool pBasicItems, bool pSavedItems, bool pWillAddedItems)
        {
            if (mCharacterTrans == null)
            {
                return;
            }

            foreach (SkinnedMeshRenderer tRenderer in mDressedSytleItemLinkedRenderers.Values)
            {
                if (tRenderer != null)
                {
                    tRenderer.transform.parent = mCharacterTrans;
                    tRenderer.gameObject.layer = mCharacterTrans.gameObject.layer;
                }
            }
            if (pWillAddedItems)
            {
                mWillAddedStyleItems.Clear();
            }
        }

        // Removes the dressed items from the character.
        public void CleanDressCharacter(Transform pCharacterTrans)
        {
            foreach (string tItemName in mDressedSytleItemLinkedRenderers.Keys.ToList())
            {
                SkinnedMeshRenderer tRenderer = mDressedSytleItemLinkedRenderers[tItemName];
                if (tRenderer == null || tRenderer.transform.IsChildOf(pCharacterTrans))
                {
                    if (tRenderer != null)
                    {
                        mRendererStyleItemDatas.Remove(tRenderer.gameObject);
                        Destroy(tRenderer.gameObject);
                    }
                    mDressedSytleItemLinkedRenderers.Remove(tItemName);
                }
            }
        }

        public TallenorDressStyleCategoryItemData GetDressStyleCategoryItemData(GameObject pRendererObject)
        {
            TallenorDressStyleCategoryItemData tItemData;
            mRendererStyleItemDatas.TryGetValue(pRendererObject, out tItemData);
            return tItemData;
        }

        // Stops the character's full-suit sparkle, or lets it play again when the character wears a suit.
        public void StopCharacterIdleAnimation(bool pStop)
        {
            if (mMainCharacterSuitEffect == null)
            {
                return;
            }

            if (pStop || mDressedSytleItemLinkedRenderers.Count == 0)
            {
                mMainCharacterSuitEffect.Stop();
            }
            else
            {
                mMainCharacterSuitEffect.Play();
            }
        }
    }
}
