/*
 * Shows one leaderboard entry: name, score, profile picture, a background coloured by rank, and a
 * rank widget that is either a text label or a trophy sprite. Set fills the fields, then calls
 * PostSet, which by default chooses the widget type through UpdateRankLabel. DetachTrophyObject
 * can hand the rank widget off and AttachTrophy can replace it. While it is null, the replace
 * coroutines build a new child and give it the clips recorded in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LeaderboardProfileRow : LeaderboardRow 
{
	public UILabel score;
	public UILabel username;
	public UIWidget rank;
	public UITexture profilePic;
	public Texture2D defaultPic;
	public UISprite cellBackground;

	public string spriteForRanks;
	public Color[] cycleColoursForRanks;
	
	public string[] trophySpriteNames;

	/// <summary>
	/// Captured from the original label in Awake so that rebuilt labels keep the same font and
	/// colour.
	/// </summary>
	private UIFont rankLabelFont;
	private Color rankLabelColour;
	public Vector3 rankLocalPosition;

	public string noScoreString = "－";

	public Vector3 trophyScale = new Vector3(70f, 59.6f, 1f);

	public Vector3 rankLocalScale = Vector3.one;

	public int theScore { get; protected set; }

	/// <summary>
	/// Clips from the original rank widget's Animation, copied onto any rank object created later.
	/// </summary>
	private List<AnimationClip> storedClips = new List<AnimationClip>();

	public int maxCharacterLength = 20;

	private void Awake() 
	{
		if(rank is UILabel) {
			UILabel label = rank as UILabel;
			rankLabelFont = label.font;
			rankLabelColour = label.color;
		}

		if(rank != null) {
			Animation animation = rank.GetComponent<Animation>();
			if(animation != null) {
				foreach(AnimationState state in animation) {
					storedClips.Add(state.clip);
				}
			}
		}
	}

	public void DownloadProfilePic(IImageDownloader downloader) 
	{
		if (downloader == null) 
			return;
		downloader.GetImage(DownloadPicCallback);
	}

	/// <summary>
	/// Only a sprite can be detached. It moves to the row's parent so it no longer moves with the
	/// row, and the row is left with no rank widget.
	/// </summary>
	public UISprite DetachTrophyObject() 
	{
		if(rank is UISprite) {
			UISprite sprite = rank as UISprite;
			rank.transform.parent = transform.parent;
			rank = null;
			return sprite;
		}
		return null;
	}

	public void AttachTrophy(UISprite spr) 
	{
		// The old rank widget is destroyed, and the given sprite becomes this row's child. With no
		// sprite the row keeps its rank.
		if(rank != null && spr != null) {
			Destroy(rank.gameObject);
		}

		if(spr != null) {
			rank = spr;
			spr.transform.parent = transform;
		}
	}

	public void Set(ILeaderboard.LeaderboardInfo info, int rank)
	{
		// Text is written here only if the widget is already a label. PostSet may still replace
		// the widget.
		if(this.rank is UILabel) {
	        UILabel label = this.rank as UILabel;
	        label.text = StringUtils.PostfixNumberWithNth(rank);
	    }
	    if (info != null) {
	        username.text = StringUtils.TruncateMiddleOfStringWithEllipsis(info.name, maxCharacterLength);
			theScore = info.score;
	        // Scores of zero or below show noScoreString.
	        score.text = info.score <= 0 ? noScoreString : StringUtils.AddCommasToNumber(info.score);
	        if (profilePic != null) {
	            if (info.profilePic != null) {
					profilePic.material = null;
					profilePic.mainTexture = info.profilePic;
				}
	            else {
	                // Without a picture, the default shows until the download callback replaces
	                // it.
	                profilePic.material = null;
	                profilePic.mainTexture = defaultPic;
	                DownloadProfilePic(info.profileDownloader);
	            }
	        }
	    }

		UpdateRowColourForRank(rank);
		PostSet(info, rank);
		
	}

	public void UpdateRowColourForRank(int rank) 
	{
		if(cellBackground != null) {
			if(!string.IsNullOrEmpty(spriteForRanks)) {
				cellBackground.spriteName = spriteForRanks;
			}

			if(cycleColoursForRanks.Length > 0) {
				// Example: with three colours, rank 5 gives index (5 - 1) % 3 = 1, the second
				// colour, so colours repeat every three ranks.
				cellBackground.color = cycleColoursForRanks.GetClamped((rank - 1) % cycleColoursForRanks.Length);
			}
		}
	}

	public void UpdateRankLabel(int rank) 
	{
		// Example: with three trophy names, rank 3 gets a sprite and rank 4 gets a label.
		if(rank <= trophySpriteNames.Length) {
			StartCoroutine(ReplaceRankLabelWithSprite(rank));
		} else {
			StartCoroutine(ReplaceRankSpriteWithLabel(rank));
		}
	}

	IEnumerator ReplaceRankSpriteWithLabel(int rank) 
	{
		// The widget is null after a detach. A new child named rank is made on the row's layer and
		// given the stored clips.
		if(this.rank == null) {
			GameObject labelObject = new GameObject("rank");
			labelObject.layer = gameObject.layer;
			labelObject.transform.parent = transform;

			this.rank = labelObject.AddComponent<UILabel>();

			Animation animation = labelObject.AddComponent<Animation>();
			foreach(AnimationClip clip in storedClips) {
				animation.AddClip(clip, clip.name);
			}
		}
		else if(!(this.rank is UILabel)) {
			GameObject toDestroy = this.rank.gameObject;
			Destroy(this.rank);
			// Destroy takes effect only after the current update, so waiting lets the old widget
			// go before a label is added to the same object.
			yield return new WaitForEndOfFrame();
			this.rank = toDestroy.AddComponent<UILabel>();
		}

		UILabel label = this.rank as UILabel;
		label.text = StringUtils.PostfixNumberWithNth(rank);
		label.font = rankLabelFont;
		label.color = rankLabelColour;
		label.transform.localPosition = rankLocalPosition;
		label.transform.localScale = rankLocalScale;
		GameObjectUtils.setlz(label.gameObject, -1f);
	}

	IEnumerator ReplaceRankLabelWithSprite(int rank) 
	{
		if(this.rank == null) {
			GameObject spriteObject = new GameObject("rank");
			spriteObject.layer = gameObject.layer;
			spriteObject.transform.parent = transform;

			this.rank = spriteObject.AddComponent<UISprite>();

			Animation animation = spriteObject.AddComponent<Animation>();
			foreach(AnimationClip clip in storedClips) {
				animation.AddClip(clip, clip.name);
			}
		}
		else if(!(this.rank is UISprite)) {
			GameObject toDestroy = this.rank.gameObject;
			Destroy(this.rank);
			yield return new WaitForEndOfFrame();
			this.rank = toDestroy.AddComponent<UISprite>();
		}

		UISprite trophy = this.rank as UISprite;
		trophy.atlas = cellBackground.atlas;
		// Names are indexed by rank - 1, so rank 1 uses the first name. The atlas comes from
		// cellBackground, which must be set.
		trophy.spriteName = trophySpriteNames.GetClamped(rank - 1);
		trophy.transform.localScale = trophyScale;
		trophy.transform.localPosition = rankLocalPosition;
		GameObjectUtils.setlz(trophy.gameObject, 1f);
	}

	protected virtual void PostSet(ILeaderboard.LeaderboardInfo info, int rank)
	{
		UpdateRankLabel(rank);
	}

	private void DownloadPicCallback(Texture2D texture) 
	{
		// Missing textures, and textures 8 pixels or smaller on either side, are ignored and the
		// current picture stays.
		if (texture != null && texture.width > 8 && texture.height > 8) {
			profilePic.material = null;
	        profilePic.mainTexture = texture;
			profilePic.MarkAsChanged();
	    }
	}
}
