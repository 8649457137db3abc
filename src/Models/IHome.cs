/*
 * Contract for user lookup, login, signup, username and email availability, and post storage,
 * implemented by Home.
 */
using System.Collections.Generic;
using System.Web;

namespace pro.Models
{
    public interface IHome
    {
        User home12(int id);
        User login(User u);
        bool CheckUserName(User u);
        User signup(User u);
        void savepost(pro.Post u);
        List<pro.Post> getposts(int id);
    }
}
