/*
 * Searches other users for the signed-in session user: the posted term is kept in session to
 * filter users, then reused after a pending request is stored so the same results reappear; a JSON
 * action returns name suggestions.
 */
using pro.Models;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace pro.Controllers
{
    public class SearchController : Controller
    {
        /// <summary>
        /// One context per controller instance, shared by every action it runs.
        /// </summary>
        private projectEntities cx = new projectEntities();
        // the last search term of this user's session
        public string str { get { return (string)Session["srch"]; } set { Session["srch"] = value; } }
        public ActionResult Index()
        {
            return View("search");
        }
        [HttpPost]
        public ActionResult search()
        {

            if (Session["Id"] == null)
                return View("~/Views/Home/Index.cshtml");

            // Session Id holds the current user's id, which keeps that user out of the results.
            int uid = int.Parse(Session["Id"].ToString());
            str = Request["srch"];
            tbls t = new tbls();
            // Names match by substring, user name and email only by equality; "an" matches first
            // name "Dana" but not user name "anna".
            t.UserData = cx.Users.Select(x => x).Where(y => (y.Id != uid) && (y.Fname.Contains(str) || y.Lname.Contains(str) || y.UserName.Equals(str) || y.Email.Equals(str)));
            t.ReqData = cx.Requests;
            return View("~/Views/Search/Search12.cshtml",t);
        }

        public ActionResult add(int id)
        {
            if (Session["Id"] == null)
                return View("~/Views/Home/Index.cshtml");

            int uid = int.Parse(Session["Id"].ToString());
            Request r = new Request();
            // U_Id takes the id passed in, RU_ID the session user.
            r.U_Id = id;
            r.RU_ID = uid;
            r.Status = "pending";
            cx.Requests.Add(r);
            cx.SaveChanges();


            tbls t = new tbls();
            // Reuses the term saved by search, so the list matches the last search.
            t.UserData = cx.Users.Select(x => x).Where(y => (y.Id != uid) && (y.Fname.Contains(str) || y.Lname.Contains(str) || y.UserName.Equals(str) || y.Email.Equals(str)));
            t.ReqData = cx.Requests;
            return View("~/Views/Search/Search12.cshtml",t);
        }

        public JsonResult srch(string term)
        {
            // Lowercases both sides and matches all four fields by substring; Distinct drops
            // repeated first and last name pairs.
            var results = cx.Users.Where(r => r.Fname.ToLower().Contains(term.ToLower()) || r.Lname.ToLower().Contains(term.ToLower()) || r.UserName.ToLower().Contains(term.ToLower())|| r.Email.ToLower().Contains(term.ToLower())).Select(r => new
            {
                r.Fname,
                r.Lname
            }).Distinct();
            return Json(results, JsonRequestBehavior.AllowGet);
        }
    }

}
