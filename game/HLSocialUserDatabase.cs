/*
 * Static cache of social users keyed by UID, filled by the login flow and readable all at once or
 * by UID.
 */
using UnityEngine;
using System.Collections.Generic;

public class HLSocialUserDatabase
{
	public class SocialUser
	{
		public string Name { get; set; }
		public long UID { get; set; }
		public WWW IconAsset { get; set; }
		/// <summary>
		/// Null until the icon download has finished.
		/// </summary>
		public Texture2D Icon
		{
			get
			{
				if (IconAsset != null && IconAsset.isDone)
				{
					return IconAsset.texture;
				}
				return null;
			}
		}
	}
	
	static Dictionary<long, SocialUser> userDictionary = new Dictionary<long, SocialUser>();
	
	public static void AddUser(string name, long uid, WWW iconAsset)
	{
		var user = new SocialUser();
		user.Name = name;
		user.UID = uid;
		user.IconAsset = iconAsset;
		
		// A later AddUser call with the same UID replaces the earlier entry, icon included.
		userDictionary[user.UID] = user;
	}
	
	public static void Clear()
	{
		userDictionary.Clear();
	}
	
	public static SocialUser[] AllUsers
	{
		get
		{
			var array = new SocialUser[userDictionary.Count];
			userDictionary.Values.CopyTo(array, 0);
			return array;
		}
	}
	
	public static SocialUser GetUser(long uid)
	{
		if (userDictionary.ContainsKey(uid))
		{
			return userDictionary[uid];
		}
		return null;
	}
}
