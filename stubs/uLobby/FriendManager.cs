// Stand-in for uLobby's FriendManager: the logged-in account's friend list and received invitations (nothing adds to them).
using System.Collections.Generic;

namespace uLobby
{
    public static class FriendManager
    {
        static readonly FriendList s_List = new FriendList();

        public static FriendList GetFriendList() { return s_List; }
    }

    public class FriendList
    {
        readonly List<FriendInfo> m_Friends = new List<FriendInfo>();
        readonly List<FriendInvitation> m_Received = new List<FriendInvitation>();

        public IEnumerable<FriendInfo> GetFriends() { return m_Friends; }
        public IEnumerable<FriendInvitation> GetReceivedFriendInvitations() { return m_Received; }
    }

    public class FriendInfo { }

    public class FriendInvitation { }
}
