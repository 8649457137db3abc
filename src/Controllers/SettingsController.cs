/*
 * Shows the settings page and applies a partial profile update, answering true or false as JSON.
 * Only first name, last name and password can change: omitted fields keep their stored values and
 * every other column is copied from the stored user.
 */
using pro.Models;
using System;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;

namespace pro.Controllers
{
    public class SettingsController : Controller
    {
        public projectEntities cx = new projectEntities();

        public ActionResult settings()
        {
            if (Session["Id"] == null)
                return View("~/Views/Home/Index.cshtml");

            return View();
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult Update(User u)
        {
            // If all three editable fields are empty there is nothing to change, so the call
            // reports false.
            if(u.Fname == null && u.Lname == null && u.Password == null)
            {
                return Json(false, JsonRequestBehavior.AllowGet);
            }
            if (Session["Id"] == null)
                return Json(false, JsonRequestBehavior.AllowGet);
            int id = int.Parse(Session["Id"].ToString());
            u.Id = id;
            User t = cx.Users.Find(id);
            if (u.Lname == null)
                u.Lname = t.Lname;
            if (u.Password == null)
                u.Password = t.Password;
            else
                u.Password = Crypto.HashPassword(u.Password);
            if (u.Fname == null)
                u.Fname = t.Fname;

            u.UserName = t.UserName;
            u.Email = t.Email;
            u.DOB = t.DOB;
            u.Gender = t.Gender;
            u.cover = t.cover;
            u.dp = t.dp;
            // Copies every scalar of u onto the tracked t, which is why the fixed columns were
            // filled from t first.
            cx.Entry(t).CurrentValues.SetValues(u);
            cx.SaveChanges();
            return Json(true, JsonRequestBehavior.AllowGet);
        }
    }
}
