/*
 * Holds one friend or helper record as a serializable value type. The constructor sets every
 * field, and Init resets the instance in place to zeros, empty strings and EFriendReq.None.
 */
using System;

public partial class gameSystem
{
	//-------------------------------------------------------------------------
	//	フレンドWORK: a friend or helper and the girl they lend
	//-------------------------------------------------------------------------
	[Serializable]
	public struct WorkFriend
	{
		public int id;
		public string name;
		public int magicGirl;
		public int level;
		public bool isFriend;
		public EFriendReq request;
		public string sLastLogin;
		public string sMessage;

		public WorkFriend(int aId, string aName, int aMagicGirl, int aLevel, bool aIsFriend, EFriendReq aRequest, string aLastLogin, string aMessage)
		{
			id = aId;
			name = aName;
			magicGirl = aMagicGirl;
			level = aLevel;
			isFriend = aIsFriend;
			request = aRequest;
			sLastLogin = aLastLogin;
			sMessage = aMessage;
		}

		public void Init()
		{
			// Assigning to this replaces the whole struct. Calling Init on a copy therefore leaves
			// the original unchanged.
			this = new WorkFriend(0, "", 0, 0, false, EFriendReq.None, "", "");
		}
	}
}
