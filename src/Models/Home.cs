/*
 * Implements IHome over one EF context. It looks users up by id, logs them in by username or email
 * with a hashed-password check, signs them up after uniqueness checks, and saves and lists posts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Helpers;

namespace pro.Models
{
    public class Home : IHome
    {
        public projectEntities cx = new projectEntities();
        public User home12(int id)
        {
            User r = new User();
            // Returns the first user with this id; if none exists, a fresh User with Id 0 signals
            // not found.
            foreach (User u1 in cx.Users.Select(x => x).Where(y => y.Id == id))
            {
                return u1;
            }
            r.Id = 0;
            return r;
            
        }
        public User login(User u)
        {
            User r = new User();
            // The login name may match either UserName or Email. Each match is tried until one's
            // hash verifies the given password; otherwise a User with Id 0 is returned.
            foreach(User u1 in cx.Users.Select(x => x).Where(y=> ( y.UserName == u.UserName || y.Email == u.UserName)).ToArray())
            {
                if (u.Password != null && Crypto.VerifyHashedPassword(u1.Password, u.Password))
                    return u1;
            }
            
            r.Id = 0;
            return r;
        }
        public void savepost(pro.Post u)
        {
            cx.Posts.Add(u);
            cx.SaveChanges();
        }
        public List<pro.Post> getposts(int id)
        {
            // Posted_By is a string column, so the numeric id is compared as text: for example, 42
            // becomes "42".
            string uid = id.ToString();
            List<pro.Post> temp = cx.Posts.Select(x => x).Where(y => y.Posted_By == uid).ToList();
            return temp;
        }
       
        public bool CheckUserName(User u)
        {
            bool check = cx.Users.Any(us => us.UserName.Equals(u.UserName));

            if (check)
            {
                return false;
            }
            bool check2 = cx.Users.Any(e => e.Email.Equals(u.Email));

            if (check2)
            {
                return false;
            }


            return true;
        }
        public User signup(User u)
        {
            User r = new User();
            // Returns a User with Id 0 when the username or email is already taken; otherwise it
            // stores u with its password hashed and returns it.
            bool check = cx.Users.Any(us => us.UserName.Equals(u.UserName));

            if (check)
            {
                r.Id = 0;
                return r;
            }
            bool check2 = cx.Users.Any(e => e.Email.Equals(u.Email));

            if (check2)
            {
                r.Id = 0;
                return r;
            }
            
            
            u.Password = Crypto.HashPassword(u.Password);
            cx.Users.Add(u);
            cx.SaveChanges();
            return u;

        }
    }
}
