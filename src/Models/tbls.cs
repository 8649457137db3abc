/*
 * View model for the requests page: users and requests, both deferred queries.
 */
using System.Linq;
using System.Web;

namespace pro.Models
{
    public class tbls
    {
        public IQueryable<User> UserData { get; set; }
        public IQueryable<pro.Request> ReqData { get; set; }
    }
}
