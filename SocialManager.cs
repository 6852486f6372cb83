/*
 * Connects the game to Facebook through GCFacebookManager: on_setup hooks the login and
 * friends-loaded events, grants a one-time login reward and keeps the largest friend count seen.
 * Feed posts are built as a field dictionary that links to this platform's store page and to a
 * picture under a CDN base path. Posting pauses the world until the manager reports success or
 * failure, when both result listeners are removed and the world resumes. load() reads the friend
 * count from SaveSystem straight into its field and save() writes it back.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class SocialManager : MonoBehaviourSingleton<SocialManager>
{
	public const string PICTURE_NAME_CLAW_MAXED = "MaxClaw128x128.png";
	public const string PICTURE_NAME_JACKPOT = "Jackpot128x128.png";
	public const string PICTURE_NAME_LEVEL_UP = "LevelUp128x128.png";
	public const string PICTURE_NAME_LOGIN_REWARD = "LevelUp128x128.png";
	public const string PICTURE_NAME_MACHINE_COMPLETE = "Complete{0}Machine128x128.png";
	public const string PICTURE_NAME_MACHINE_UNLOCKED = "Unlock{0}Machine128x128.png";

	private const string	HIGHEST_APP_USER_FRIEND_COUNT_SAVE_KEY	= "SocialManager:HighestAppUserFriendCount";
	private const string	FACEBOOK_URL_BASE						= "http://cdn.example/prizeclawtwo/facebook/";
	private const string	APP_URL_IOS								= "https://itunes.apple.com/us/app/prize-claw-2/idYOUR_APP_ID?ls=1&mt=8";
	private const string	APP_URL_AMAZON							= "http://www.amazon.com/gp/product/YOUR_ASIN";
	private const string	APP_URL_GOOGLE							= "https://play.google.com/store/apps/details?id=com.example.prizeclaw2";
	private const string	MARKET_URL_GOOGLE						= "market://details?id=com.example.prizeclaw2";
	private const string	GAME_NAME								= "Prize Claw 2";
	private const string	FACEBOOK_LOGIN_REWARD_SAVE_KEY			= "Social::FacebookLoginReward";
	private const string	FACEBOOK_SCOPE							= "email,user_likes,publish_actions";

	[SerializeField]
	private PlayerResourceChangeData	m_facebook_login_reward;
	[SerializeField]
	private int							m_share_claw_max_level;
	[SerializeField]
	private int							m_share_level_up;

	private int							m_highest_app_user_friend_count;

	// Properties
	public string						MarketURL					{ get { return Platforms.IsiOS ? APP_URL_IOS : (Platforms.IsAmazon ? APP_URL_AMAZON : MARKET_URL_GOOGLE); } }
	public string						AppPageURL					{ get { return Platforms.IsiOS ? APP_URL_IOS : (Platforms.IsAmazon ? APP_URL_AMAZON : APP_URL_GOOGLE); } }
	public int							ShareClawMaxLevel			{ get { return m_share_claw_max_level; } }
	public int							ShareLeveUp					{ get { return m_share_level_up; } }
	public PlayerResourceChangeData		FacebookLoginReward			{ get { return m_facebook_login_reward; } }
	public bool							HasCollectedFacebookLoginReward
	{
		get { return SaveSystem.get_bool(FACEBOOK_LOGIN_REWARD_SAVE_KEY, false); }
		private set { SaveSystem.set_bool(FACEBOOK_LOGIN_REWARD_SAVE_KEY, value); }
	}
	public int							HighestAppUserFriendCount
	{
		get { return m_highest_app_user_friend_count; }
		// Only ever raises the count. With a stored 5, setting 3 keeps 5 and raises no event,
		// while setting 8 stores 8 and raises the event.
		private set
		{
			int oldCount = m_highest_app_user_friend_count;
			
			m_highest_app_user_friend_count = Mathf.Max(m_highest_app_user_friend_count, value);

			if(oldCount != m_highest_app_user_friend_count && on_highest_app_user_friend_count_changed_event != null)
			{
				// Listeners get the increase rather than the new total, so 5 going to 8 passes 3.
				on_highest_app_user_friend_count_changed_event(m_highest_app_user_friend_count - oldCount);
			}
		}
	}

	// Events
	public static event Action<int>					on_highest_app_user_friend_count_changed_event;
	public static event Action<FeedPostType>		on_post_to_feed_event;

	// Methods
	public void										on_setup()
													{
														GCFacebookManager.on_login_complete_event += on_login_complete_listener;
														GCFacebookManager.on_friends_loaded_event += on_friends_loaded_listener;
														MonoBehaviourSingleton<GCFacebookManager>.Instance.on_setup();
													}

	public void										send_app_request()
													{
														MonoBehaviourSingleton<GCFacebookManager>.Instance.send_app_request("Come play Prize Claw 2 with me!", "Invite friends to play Prize Claw 2!", null);
													}
						
	public void										post_to_feed(string picture_name, string post_name, string description, FeedPostType type)
													{
														// All three text fields must be non-empty and the player
														// logged in (so not offline); otherwise nothing is posted,
														// play is not paused and no event is raised.
														if(string.IsNullOrEmpty(picture_name) || string.IsNullOrEmpty(post_name) || string.IsNullOrEmpty(description) || !MonoBehaviourSingleton<GCFacebookManager>.Instance.IsLoggedIn)
														{
															return;
														}
														
														// Each key names a feed field that
														// GCFacebookManager.post_to_feed receives.
														Dictionary<string, string> feed = new Dictionary<string, string>();
														
														feed.Add("link", AppPageURL);
														// The picture name is appended to the CDN base, so
														// PICTURE_NAME_JACKPOT becomes the base path
														// followed by Jackpot128x128.png.
														feed.Add("picture", FACEBOOK_URL_BASE + picture_name);
														feed.Add("name", post_name);
														feed.Add("caption", GAME_NAME);
														feed.Add("description", description);
														
														MonoBehaviourSingleton<GCFacebookManager>.Instance.post_to_feed(feed);
														
														// The world stays paused until on_post_complete runs
														// on the success or the failure event.
														Main.pause_world(this);
														
														// Both listeners are attached together so that
														// whichever result arrives detaches both in
														// on_post_complete.
														GCFacebookManager.on_feed_post_failed_event += on_post_to_feed_failed_listener;
														GCFacebookManager.on_feed_post_successful_event += on_post_to_feed_successful_listener;

														// Raised as soon as the request is sent, before its
														// outcome is known.
														if(on_post_to_feed_event != null)
														{
															on_post_to_feed_event(type);
														}
													}

	public void										save()
													{
														// Stores the ratcheted maximum, not the latest
														// friend count.
														SaveSystem.set_int(HIGHEST_APP_USER_FRIEND_COUNT_SAVE_KEY, HighestAppUserFriendCount);
													}

	public void										load()
													{
														// Assigns the field directly and skips the setter.
														// No change event fires, and a lower saved value
														// replaces any higher count already held.
														m_highest_app_user_friend_count = SaveSystem.get_int(HIGHEST_APP_USER_FRIEND_COUNT_SAVE_KEY, 0);
													}
													
	private void									on_login_complete_listener()
													{
														// Only want to reward the player once
														if(!HasCollectedFacebookLoginReward)
														{
															// The flag is saved before the resources are added,
															// so a later login finds it set and grants nothing.
															HasCollectedFacebookLoginReward = true;
															
															MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(m_facebook_login_reward, PlayerResourceSource.Facebook);
														}
													}
													
	private void									on_friends_loaded_listener()
													{
														Dictionary<string, GCFacebookFriend> friends = MonoBehaviourSingleton<GCFacebookManager>.Instance.Friends;
														
														// A null dictionary would fail on Count, and an
														// empty one could not raise the maximum anyway.
														if(friends == null || friends.Count == 0)
														{
															return;
														}
														
														// The LINQ Count() on a dictionary counts its
														// key/value pairs, giving the same number as its
														// Count property.
														HighestAppUserFriendCount = friends.Count();
													}
													
	private void									on_post_to_feed_failed_listener(string error)
													{
														// The error text is ignored, so failure and success
														// end the same way.
														on_post_complete();
													}

	private void									on_post_to_feed_successful_listener()
													{
														on_post_complete();
													}

	private void									on_post_complete()
													{
														GCFacebookManager.on_feed_post_failed_event -= on_post_to_feed_failed_listener;
														GCFacebookManager.on_feed_post_successful_event -= on_post_to_feed_successful_listener;
														
														Main.unpause_world(this);
													}

	// MonoBehaviourSingleton<T>
	private void									Awake()
													{
														// Registers this component as the shared instance
														// that other code reaches through
														// MonoBehaviourSingleton<SocialManager>.Instance.
														MonoBehaviourSingleton<SocialManager>.Instance = this;
													}
}
