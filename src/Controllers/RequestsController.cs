/*
 * Lists, accepts and rejects friend requests addressed to the signed-in user, whose id is read
 * from Session["Id"]; without that session value every action shows the home index view instead.
 * Accepting records the friendship in Friends, notifies the sender and marks the request Accepted.
 * Rejecting marks it Rejected and notifies the sender. Both then re-render the requests view with
 * a tbls holding all users and this user's requests.
 */
using pro.Models;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data.Entity;

namespace pro.Controllers
{
    public class RequestsController : Controller
    {
        /// <summary>
        /// A single context per controller instance; every query and save in each action goes
        /// through it.
        /// </summary>
        public projectEntities cx = new projectEntities();
        
      // GET: Requests
        public ActionResult requests()
        {
            if (Session["Id"] == null)
                return View("~/Views/Home/Index.cshtml");


            // Session stores the id as an object, so it is parsed from its string form; this
            // throws if the value is not an integer.
            int uid = int.Parse(Session["Id"].ToString());

            tbls t = new tbls();
            t.UserData = cx.Users;
            // A deferred query of only the requests whose U_Id is this user; it runs when the view
            // enumerates it.
            t.ReqData = cx.Requests.Select(x => x).Where(y=>y.U_Id == uid);


            return View(t);
        }
        public ActionResult accept(int id = 0)
        {
            if (Session["Id"] == null)
                return View("~/Views/Home/Index.cshtml");


            int uid = int.Parse(Session["Id"].ToString());
            // Only a pending request from sender id to this user qualifies, so accepting the same
            // request a second time finds nothing and redirects.
            Request r = cx.Requests.FirstOrDefault(item => item.RU_ID == id && item.U_Id == uid && item.Status == "pending");
            if (r == null)
                return RedirectToAction("requests");
            Friend f = new Friend();
            f.U_Id = uid;
            f.F_Id = id;
            cx.Friends.Add(f);
            cx.SaveChanges();
            f.U_Id =  id;
            f.F_Id = uid;
            cx.Friends.Add(f);
            cx.SaveChanges();
            User u=cx.Users.Find(uid);
            Notification n=new Notification();
            // The notice goes to the sender, id, and names the accepting user.
            n.R_Id = id;
            n.status = u.Fname + " " + u.Lname + " Accepted Your Friend Request";
            cx.Notifications.Add(n);
            cx.SaveChanges();

            r.Status = "Accepted";
            cx.Entry(r).State = EntityState.Modified;
            cx.SaveChanges();
            tbls t = new tbls();
            t.UserData = cx.Users;
            t.ReqData = cx.Requests.Select(x => x).Where(y => y.U_Id == uid);


            return View("requests",t);
        }
        public ActionResult reject(int id = 0)
        {
            if (Session["Id"] == null)
                return View("~/Views/Home/Index.cshtml");


            int uid = int.Parse(Session["Id"].ToString());
            Request r = cx.Requests.FirstOrDefault(item => item.RU_ID == id && item.U_Id == uid);
            if (r == null)
                return RedirectToAction("requests");
            r.Status = "Rejected";
            cx.Entry(r).State = EntityState.Modified;
            cx.SaveChanges();
            tbls t = new tbls();
            t.UserData = cx.Users;
            t.ReqData = cx.Requests.Select(x => x).Where(y => y.U_Id == uid);

            User u = cx.Users.Find(uid);
            Notification n = new Notification();
            n.R_Id = id;
            n.status = u.Fname + " " + u.Lname + " Rejected Your Friend Request";
            cx.Notifications.Add(n);
            cx.SaveChanges();

            return View("requests",t);
        }
    }
}
