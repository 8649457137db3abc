/*
 * Profile controller whose Index action only renders its default view.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace pro.Views
{
    public class ProfileController : Controller
    {
        // GET: Profile
        public ActionResult Index()
        {
            return View();
        }
    }
}
