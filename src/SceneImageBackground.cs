/*
 * Binds a UITexture to a linked-list node of asset reference data and fills the texture once that
 * asset is downloaded. The constructor and SwitchLinkedAssetDataNode run LoadBackgroundTexture on
 * the shared global helper. It waits for IsDownloaded, then takes a texture through UseAsset or
 * UseTexture. CleanBackground clears the texture and calls the matching Unuse method. mLoadCount
 * and mIsCleaned keep a stale or cleaned load from applying its texture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using TallenorCommon.GlobalCommon;

/// <summary>
/// A class related to a background image shows in a scene.
/// </summary>
class SceneImageBackground
{
    #region Member Variables

    private UITexture mUiBackground;

    private LinkedListNode<TallenorAssetRefData> mLinkedAssetDataNode;

    /// <summary>
    /// Set by CleanBackground so a load that finishes later discards its result;
    /// SwitchLinkedAssetDataNode clears it again.
    /// </summary>
    private bool mIsCleaned;

    /// <summary>
    /// Each load takes the next number and applies only if it is still the latest. For example, two
    /// quick switches start loads 1 and 2, and only load 2 sets the texture.
    /// </summary>
    private int mLoadCount;
    #endregion

    #region Constructors
        
    /// <summary>
    /// Constructor of SceneImageBackground.
    /// </summary>
    public SceneImageBackground(UITexture pUiBackground, LinkedListNode<TallenorAssetRefData> pLinkedAssetDataNode)
    {
        mUiBackground = pUiBackground;
        mLinkedAssetDataNode = pLinkedAssetDataNode;

        mIsCleaned = false;
        
        TallenorGlobalDefs.ShareGlobalHelper.StartCoroutine(LoadBackgroundTexture());
    }

    #endregion

    #region Public Methods

    public void CleanBackground()
    {
        // With no texture applied, no Unuse call is made, but the flag still stops any pending
        // load.
        if (mUiBackground.mainTexture == null)
        {
            mIsCleaned = true;
            return;
        }
        
        // Clean the current background texture.
        mUiBackground.mainTexture = null;
        
        // Clean the asset data
        TallenorAssetRefData assetData = mLinkedAssetDataNode.Value;
        if (assetData != null)
        {
            if (assetData is TallenorAssetBundleAssetRefData<Texture2D>)
            {
                var assetBundleDataWithTexture = (TallenorAssetBundleAssetRefData<Texture2D>)assetData;
                assetBundleDataWithTexture.UnuseAsset();
            }
            else if (assetData is TallenorTextureRefData)
            {
                var textureData = (TallenorTextureRefData)assetData;
                textureData.UnuseTexture();
            }
            
            // Called after the Unuse call so the asset data can drop data that is no longer in
            // use.
            assetData.CleanAllUnusedDatas();
        }

        mIsCleaned = true;
    }

    #endregion

    #region Properties
    
    public UITexture UiBackground
    { 
        get
        { 
            return mUiBackground; 
        } 
    }

    public LinkedListNode<TallenorAssetRefData> LinkedAssetDataNode
    { 
        get
        { 
            return mLinkedAssetDataNode; 
        } 
    }

    /// <summary>
    /// True once a load has applied a texture, false after cleaning.
    /// </summary>
    public bool BackgroundIsUpdated
    {
        get
        {
            return (mUiBackground.mainTexture != null); 
        }
    }

    #endregion

    #region Switch Data
    
    public void SwitchLinkedAssetDataNode(LinkedListNode<TallenorAssetRefData> pAssetDataNode)
    {
        // Switching to the same node neither cleans nor reloads.
        if (pAssetDataNode == mLinkedAssetDataNode)
        {
            return;
        }
        
        CleanBackground();
        // CleanBackground set the flag; clearing it lets the new load apply its texture.
        mIsCleaned = false;
        
        mLinkedAssetDataNode = pAssetDataNode;
        TallenorGlobalDefs.ShareGlobalHelper.StartCoroutine(LoadBackgroundTexture());
    }

    #endregion
    
    #region Private Methods
    
    private IEnumerator LoadBackgroundTexture()
    {
        // The number is taken before the null checks, so even a load that exits early makes
        // earlier pending loads stale.
        int loadCount = ++mLoadCount;
        if (mLinkedAssetDataNode == null)
        {
            yield break;
        }

        TallenorAssetRefData assetData = mLinkedAssetDataNode.Value;
        if (assetData == null)
        {
            yield break;
        }
        
        // Polls every frame with no timeout.
        while (!assetData.IsDownloaded)
        {
            yield return new WaitForEndOfFrame();
        }
        
        if (!mIsCleaned && loadCount == mLoadCount)
        {
            UpdateBackgroundTexture();
        }
        
        // Cleanup is requested even when the loaded result was discarded.
        GameMainController.SharedController.RequestCleanAssets();
    }
    
    private void UpdateBackgroundTexture()
    {
        Texture2D texture2D = null;
        // Only these two data types supply a texture; any other type leaves the background
        // unchanged.
        if (mLinkedAssetDataNode.Value is TallenorAssetBundleAssetRefData<Texture2D>)
        {
            TallenorAssetBundleAssetRefData<Texture2D> textureAssetData = (TallenorAssetBundleAssetRefData<Texture2D>)mLinkedAssetDataNode.Value;
            texture2D = textureAssetData.UseAsset();
        }
        else if (mLinkedAssetDataNode.Value is TallenorTextureRefData)
        {
            TallenorTextureRefData textureData = (TallenorTextureRefData)mLinkedAssetDataNode.Value;
            texture2D = textureData.UseTexture();
        }

        if ((texture2D != null) && (mUiBackground != null))
        {
            mUiBackground.mainTexture = texture2D;
            mUiBackground.name = texture2D.name;

            TallenorGlobalDefs.NormalizeUITextureUVRect(mUiBackground, false);
        }
    }
    
    #endregion
}
