/*
 * Serves a chat page and JSON actions for messages between the signed-in user, identified by
 * Session["Id"], and one other user. Every action checks the session first: the page falls back to
 * the home view and JSON actions return false. Friends come from Friends rows whose U_Id is the
 * current user, matched to Users by F_Id, and the first friend is the default partner.
 * Conversation reads return stored messages in both directions plus one unsaved Message whose Text
 * carries the partner's id or name.
 */
using pro.Models;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace pro.Controllers
{
    public class MessagesController : Controller
    {
        /// <summary>
        /// Each controller instance has its own context; all actions read through it and sendmsg
        /// writes through it.
        /// </summary>
        public projectEntities cx = new projectEntities();
        public ActionResult messages()
        {  
            if(Session["Id"] == null)
            {
                return View("~/Views/Home/Index.cshtml");
            }
            int uid = int.Parse(Session["Id"].ToString());
            msg m = new msg();
            // Cross join filtered down to the current user's friends; each row is wrapped in an
            // anonymous object, so the loop unwraps item.us2.
            var q = from fr1 in cx.Friends from us2 in cx.Users where((uid == fr1.U_Id) && (us2.Id == fr1.F_Id)) select new { us2 };

            foreach(var item in q){
                m.UserData.Add(item.us2);
            }
            if(m.UserData.Count != 0)
            {
                // The first friend becomes Us, so the view opens on that conversation.
                m.Us = m.UserData.First();
            }
            return View(m);
        }
        public JsonResult GetMsg()
        {
            if (Session["Id"] == null)
                return Json(false, JsonRequestBehavior.AllowGet);
            int uid = int.Parse(Session["Id"].ToString());
            msg ms = new msg();
            var q = from fr1 in cx.Friends from us2 in cx.Users where ((uid == fr1.U_Id) && (us2.Id == fr1.F_Id)) select new { us2};

            foreach (var item in q)
            {
             
                ms.UserData.Add(item.us2);
            }
          
            if(ms.UserData.Count != 0)
            {
                ms.Us = ms.UserData.First();
            }
            Message m = new Message();
            // This message is never saved; its Text holds the partner's id so the client can tell
            // whose conversation the list belongs to.
            m.Text = ms.Us.Id.ToString();
            ms.MsgData = cx.Messages.Select(x => x).Where(y => ((y.S_Id == uid) && (y.R_Id == ms.us.Id)) || ((y.R_Id == uid) && (y.S_Id == ms.us.Id))).ToList<pro.Message>();
            // Added after the query, so the marker is always the last element.
            ms.MsgData.Add(m);
            return Json(ms.MsgData, JsonRequestBehavior.AllowGet);
        }
        public JsonResult getNew(int id=0)
        {
            if (Session["Id"] == null)
                return Json(false, JsonRequestBehavior.AllowGet);
            int uid = int.Parse(Session["Id"].ToString());
            msg ms = new msg();
            // Only messages sent by id to the current user are returned, not the user's own
            // replies; id defaults to 0.
            ms.MsgData = cx.Messages.Select(x => x).Where(y => ((y.S_Id == id) && (y.R_Id == uid))).ToList<pro.Message>();
            return Json(ms.MsgData, JsonRequestBehavior.AllowGet);
        }
        public JsonResult start(int id)
        {
            if (Session["Id"] == null)
                return Json(false, JsonRequestBehavior.AllowGet);
            int uid = int.Parse(Session["Id"].ToString());

            msg sc = new msg();
            sc.UserData = null;
            sc.Us = cx.Users.Find(id);
         
                Message m = new Message();
                // Here the trailing marker carries the partner's full name instead of the id.
                m.Text = sc.Us.Fname+" "+sc.Us.Lname;
                sc.MsgData = cx.Messages.Select(x => x).Where(y => ((y.S_Id == uid) && (y.R_Id == id))||((y.S_Id==id) && (y.R_Id==uid))).ToList<pro.Message>();

                sc.MsgData.Add(m);
            return Json(sc.MsgData, JsonRequestBehavior.AllowGet);
        }
     

        public JsonResult sendmsg(string msg, int id)
        {
            if (Session["Id"] == null)
                return Json(false, JsonRequestBehavior.AllowGet);
            int uid = int.Parse(Session["Id"].ToString());
            Message m = new Message();
            m.S_Id = uid;
            m.R_Id = id;
            m.Text = msg;
            m.Time = DateTime.Now;
            cx.Messages.Add(m);
            // Saved at once; true is returned only if SaveChanges completes without throwing.
            cx.SaveChanges();
            return Json(true, JsonRequestBehavior.AllowGet);
        }
    }
}
