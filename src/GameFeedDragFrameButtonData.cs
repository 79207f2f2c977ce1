using UnityEngine;

public class GameFeedDragFrameButtonData : GameUIDragButtonData
{
	#region constructor

	public GameFeedDragFrameButtonData(string pName,
	                                   GameFeedCategory pCategory,
	                                   FeedCountStyleType pCountShowType,
	                                   bool pAllowGetfree,
	                                   GameUIDragButtonStyleData pStyleData) : base(pName, pStyleData)
	{
		FeedCountShowType = pCountShowType;
		AllowGetfree = pAllowGetfree;

		Category = pCategory;
	}

	#endregion

	#region properties

	// Whether to allow show get free tip, which points to the base itemCount property
	public bool AllowGetfree {get; private set;}

	// The category of this food
	public GameFeedCategory Category {get; private set;}

	// What kind of style to show the itemCount, 0:according to its value, 1:numberStyle, 2:star
	public FeedCountStyleType FeedCountShowType {get; private set;}

	#endregion
}

public class GameFeedDragFrameButtonStyleData : GameUIDragButtonStyleData
{
	public GameFeedDragFrameButtonStyleData(string pItemSpriteName) : base(pItemSpriteName)
	{
		
	}
}
