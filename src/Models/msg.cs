/*
 * View model bundling a user list, a message list and one user. Each property wraps a backing
 * field that starts as a new instance, so none is null unless a caller sets it to null.
 */
using System.Collections.Generic;
using System.Web;

namespace pro.Models
{
    public class msg
    {
        public List<User> userData = new List<User>();
        private List<pro.Message> msgData = new List<pro.Message>();
        public User us = new User();
        public List<User> UserData
        {
            get { return userData;  }
            set { userData = value; }
        }
        public List<pro.Message> MsgData
        {
            get { return msgData; }
            set { msgData = value; }
        }
        public User Us
        {
            get { return us; }
            set { us = value; }
        }
    }
}
