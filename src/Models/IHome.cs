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
        void savepost(Post u);
        List<Post> getposts(int id);
    }
}
