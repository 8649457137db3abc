/*
 * Lists the notifications whose R_Id equals the session's user Id, and renders the home index view
 * when no session Id is set.
 */
using pro.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace pro.Controllers
{
    public class NotificationsController : Controller
    {
        public projectEntities cx = new projectEntities();
        public ActionResult notifications()
        {
            if(Session["Id"] == null)
            {
                return View("~/Views/Home/Index.cshtml");
            }
            int uid = int.Parse(Session["Id"].ToString());
            IEnumerable<Notification> AllRecords = cx.Notifications.Select(x => x).Where(y => (y.R_Id == uid));
            // ToList runs the filtered query here, so the view gets loaded rows rather than a
            // deferred query.
            return View(AllRecords.ToList());
        }
    }
}
