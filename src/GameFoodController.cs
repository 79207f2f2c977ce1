/*
 * Holds pet-feeding state in a singleton created on first access. It caches one spawned
 * interaction object per category, loaded from Resources. It also keeps an ordered list of foods
 * the pet will eat, whose first entry is the next food. The eating category can only be set to a
 * food already in that list. Both collections are created on first write, so the readers treat a
 * null collection as empty.
 */
using UnityEngine;
using System.Collections.Generic; 
using TallenorCommon.GlobalCommon;

public class GameFoodController 
{
	private static GameFoodController						mSharedInstance;

	private Dictionary<GameFeedCategory, GameObject>		mInteractionObjects;
	private List<GameFeedCategory>							mWillEatFoods;
	private GameFeedCategory								mEatingFoodCategory;

	/// <summary>
	/// Not a MonoBehaviour; the single instance is held in a static field, so its caches last until
	/// they are cleared.
	/// </summary>
	public static GameFoodController SharedController
	{
		get 
		{
			if(mSharedInstance == null)
			{
				mSharedInstance = new GameFoodController();
			}
			
			return mSharedInstance;
		}
	}

	

	/// <summary>
	/// For a category that is already cached it returns that object and ignores pParent. Otherwise
	/// it loads the prefab named by GameData and adds it under pParent. It returns null, and caches
	/// nothing, when no prefab name exists or the object cannot be made.
	/// </summary>
	public GameObject GenerateInteractionObject(GameObject pParent, GameFeedCategory pCategory)
	{
		if (mInteractionObjects == null)
		{
			mInteractionObjects = new Dictionary<GameFeedCategory, GameObject>();
		}

		GameObject	interactionObject = null;

		if (mInteractionObjects.ContainsKey(pCategory))
		{
			interactionObject = mInteractionObjects[pCategory];
		}
		else
		{
			string		prefabName = GameData.SharedData.GetInteractionPrefabName(pCategory);
			if (string.IsNullOrEmpty(prefabName)) return null;
			
			interactionObject = TallenorGlobalDefs.AddChild(pParent, prefab : Resources.Load(prefabName, typeof(GameObject)) as GameObject);
            if (interactionObject == null) return null;
            // Auto-play is turned off and any playing clip stopped so the object stays still until
            // the game animates it.
            if (interactionObject.GetComponent<Animation>() != null)
            {
                interactionObject.GetComponent<Animation>().playAutomatically = false;
                interactionObject.GetComponent<Animation>().Stop();
            }

            AudioSource audioSource = interactionObject.GetComponent<AudioSource>();
            if (audioSource != null)
            {
                // The music setting is applied only when the object is created.
                audioSource.enabled = GameMainController.SharedController.MusicIsOn;
            }

			mInteractionObjects.Add(pCategory, interactionObject);
		}

		return interactionObject;
	}

	public void DestroyInteractionObject(GameFeedCategory pCategory)
	{
		if ((mInteractionObjects != null) && mInteractionObjects.ContainsKey(pCategory))
		{
			GameObject	interactionObject = mInteractionObjects[pCategory];
			if (interactionObject != null)
			{
				GameObject.Destroy(interactionObject);
			}
			
			// The entry is removed even when the object was already destroyed, so a later
			// GenerateInteractionObject call builds it again.
			mInteractionObjects.Remove(pCategory);
		}
	}
	
	public void DestroyAllInteractionObjects()
	{
		if (mInteractionObjects != null)
		{
			foreach (KeyValuePair<GameFeedCategory, GameObject> pair in mInteractionObjects)
			{
				GameObject	interactionObject = pair.Value;
				GameObject.Destroy(interactionObject);
			}
			
			mInteractionObjects.Clear();

			GameMainController.SharedController.RequestCleanAssets();
		}
	}

	public GameObject GetInteractionObject(GameFeedCategory pCategory)
	{
		if ((mInteractionObjects != null) && mInteractionObjects.ContainsKey(pCategory))
		{
			return mInteractionObjects[pCategory];
		}

		return null;
	}

	/// <summary>
	/// A linear reverse lookup; it returns Non for an object that is not cached.
	/// </summary>
	public GameFeedCategory GetObjectCategory(GameObject pObject)
	{
		if (mInteractionObjects != null)
		{
			foreach (KeyValuePair<GameFeedCategory, GameObject> pair in mInteractionObjects)
			{
				if (pair.Value == pObject)
				{
					return pair.Key;
				}
			}
		}

		return GameFeedCategory.Non;
	}

	/// <summary>
	/// Keeps each category at most once by removing it before it is added again. Example: [A,B,C]
	/// with B gives [B,A,C] when pInsertToFirst is true and [A,C,B] when it is false.
	/// </summary>
	public void AddWillEatFood(GameFeedCategory pCategory, bool pInsertToFirst = false)
	{
		if (mWillEatFoods == null)
		{
			mWillEatFoods = new List<GameFeedCategory>();
		}

		if (mWillEatFoods.Contains(pCategory))
		{
			mWillEatFoods.Remove(pCategory);
		}

		if (pInsertToFirst)
		{
			mWillEatFoods.Insert(0, pCategory);
		}
		else
		{
			mWillEatFoods.Add(pCategory);
		}
	}

	public void RemoveWillEatFood(GameFeedCategory pCategory)
	{
		if ((mWillEatFoods != null) && mWillEatFoods.Contains(pCategory))
		{
			mWillEatFoods.Remove(pCategory);
		}
	}

	public bool HasWantingEatFood(GameFeedCategory pCategory)
	{
		if (mWillEatFoods == null)
		{
			return false;
		}

		return mWillEatFoods.Contains(pCategory);
	}
	
	public bool HasWillEatFood
	{
		get { return (mWillEatFoods != null) && mWillEatFoods.Count > 0; }
	}
	
	/// <summary>
	/// Reads the front of the list; callers check HasWillEatFood first, because an empty or
	/// never-created list throws here.
	/// </summary>
	public GameFeedCategory WillEatFoodCategory
	{
		get { return mWillEatFoods[0]; }
	}

	public GameFeedCategory EatingFoodCategory
	{
		get { return mEatingFoodCategory; }
		// A category not in the list is ignored and the previous value kept; removing a food from
		// the list does not reset this value.
		set { if ((mWillEatFoods != null) && mWillEatFoods.Contains(value)) mEatingFoodCategory = value; }
	}
	
	public bool IsFoodBeEating(GameFeedCategory pCategory)
	{
		return mEatingFoodCategory == pCategory;
	}

	public void ClearWillEatFood()
	{
		if (mWillEatFoods != null)
		{
			mWillEatFoods.Clear();
		}
	}

	/// <summary>
	/// Returns the point pOffsetWithCharacter short of pEndPosition on the line from the start.
	/// Example: start (0,0,0), end (2,0,0), offset 0.6 gives a fraction of 1.4/2 = 0.7 and the
	/// result (1.4,0,0). Lerp clamps the fraction, so a distance shorter than the offset returns
	/// the start point.
	/// </summary>
	public Vector3 GetInteractObjectTargetPosition(Vector3 pStartPostion, Vector3 pEndPosition, float pOffsetWithCharacter = 0.6f)
	{
		float		dist = Vector3.Distance(pStartPostion, pEndPosition);
		float		dist2MoveObject = dist - pOffsetWithCharacter;
		
		return Vector3.Lerp(pStartPostion, pEndPosition, dist2MoveObject / dist);
	}
}
