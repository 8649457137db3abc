/*
 * Serves the signed-in user's profile page, keyed by the integer in Session["Id"], and stores its
 * cover and profile pictures. Images live in per-user folders under ~/Images/ named "{id}cover/",
 * "{id}dp/" and "{id}post/", while the user row holds only the bare filenames in cover and dp.
 * prof fills ViewBag.us, ViewBag.cvr and ViewBag.prof for the "prof" view, and Save and savedp
 * fill the same three keys after an upload because they render that view directly. about and
 * photos answer with JSON. Without a session Id, the page actions return the home index view and
 * the JSON actions return false.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.WebPages;
using System.IO;
namespace pro.Controllers
{
    public class Profile1Controller : Controller
    {
        // GET: Profile
        
        public projectEntities cx = new projectEntities();
        public ActionResult prof()
        {
            if (Session["Id"] == null)
            {
                return View("~/Views/Home/Index.cshtml");
            }
           int uid = int.Parse(Session["Id"].ToString());
            // The return inside the loop means only the first matching row is used; if no row
            // matches, control reaches the final return and the view gets no ViewBag values.
            foreach (var u in cx.Users.Select(x => x).Where(y => y.Id ==uid))
            {
                ViewBag.us = u;
                if (u.cover != null)
                {
                    // For user Id 7 with cover "a.jpg" this gives "~/Images/7cover/a.jpg", which
                    // Url.Content turns into an application-relative URL.
                    string redr = "~/Images/" + u.Id + "cover/" + u.cover; 
                    ViewBag.cvr = Url.Content(redr);
                }
                else
                {
                    ViewBag.cvr = Url.Content("~/Images/welcome.jpg");
                }

                if(u.dp!=null)
                {
                    string redr = "~/Images/" + u.Id + "dp/" + u.dp;
                    ViewBag.prof=Url.Content(redr);
                }
                else
                {
                    // Any Gender other than exactly "Male", null included, falls through to the
                    // female default image.
                    if (u.Gender == "Male")
                    {
                        ViewBag.prof = Url.Content("~/Images/male.jpg");
                    }
                    else
                    {
                        ViewBag.prof = Url.Content("~/Images/female.jpg");
                    }
                }

                return View();
            }
            return View();
        }

        public JsonResult about()
        {
            if (Session["Id"] == null)
            {
                return Json(false, JsonRequestBehavior.AllowGet);
            }
            int uid = int.Parse(Session["Id"].ToString());
            // Starts as an empty User so that a missing row serializes as an empty object rather
            // than null; if several rows matched, the last one would win.
            User user = new  User();
            foreach(var i in cx.Users.Select(x=>x).Where(y=>y.Id==uid))
            {
                user = i;
            }
            return Json(user, JsonRequestBehavior.AllowGet);
                
        }

        public JsonResult photos()
        {
           if (Session["Id"] == null)
            {
                return Json(false, JsonRequestBehavior.AllowGet);
            }
            int i = int.Parse(Session["Id"].ToString());
            List<string> lst = new List<string>();
            string redr;
            // Files are gathered folder by folder, cover, then dp, then post, so the JSON array
            // keeps that grouping; order inside a folder is whatever GetFiles returns.
            DirectoryInfo cvdr = new DirectoryInfo(Server.MapPath("~/Images/"+i+"cover/")) ;
            List<FileInfo> files = cvdr.GetFiles().ToList();
            foreach (FileInfo j in files)
            {
                redr = "~/Images/" + i + "cover/" + j.Name;
                lst.Add(Url.Content(redr));
            }
            DirectoryInfo dpdr = new DirectoryInfo(Server.MapPath("~/Images/" + i + "dp/"));
              files = dpdr.GetFiles().ToList();
            foreach (FileInfo j in files)
            {
                redr = "~/Images/" + i + "dp/" + j.Name;
                lst.Add(Url.Content(redr));
            }
            DirectoryInfo postdr = new DirectoryInfo(Server.MapPath("~/Images/" + i + "post/"));
             files = postdr.GetFiles().ToList();
            foreach (FileInfo j in files)
            {
                redr = "~/Images/" + i + "post/" + j.Name;
                lst.Add(Url.Content(redr));
            }
            return Json(lst, JsonRequestBehavior.AllowGet);
        }


        public ActionResult Save()
        {
            // The GUID is prefixed to the uploaded name so that two uploads with the same filename
            // get distinct names, for example "<guid>me.png".
            Guid name = Guid.NewGuid();
            if (Session["Id"] == null)
            {
                return View("~/Views/Home/Index.cshtml");
            }
            int i = int.Parse(Session["Id"].ToString());
            // Only the first posted file is considered.
            HttpPostedFileBase uplodedimg = Request.Files[0];
            // When IsPicture rejects the upload, nothing is written and the else branch just
            // re-renders the profile from stored values.
            if (HomeController.IsPicture(uplodedimg))
            {
                string path = i + "cover/";
                string filename = name.ToString() + Path.GetFileName(uplodedimg.FileName);
                uplodedimg.SaveAs(Server.MapPath("~/Images/" + path + filename));
                // The cover URL comes straight from the new file, so the cover/welcome check that
                // prof does is not needed here.
                ViewBag.cvr = Url.Content("~/Images/" + path + filename);
                i= int.Parse(Session["Id"].ToString());
                foreach (var j in cx.Users.Select(x => x).Where(y => y.Id == i))
                {
                    ViewBag.us = j;
                    if (j.dp == null)
                    {
                        if (j.Gender == "Male")
                        {
                            ViewBag.prof = Url.Content("~/Images/male.jpg");
                        }
                        else
                        {
                            ViewBag.prof = Url.Content("~/Images/female.jpg");
                        }
                    }
                    else
                    {
                        path = "~/Images/" + j.Id + "dp/" + j.dp;
                        ViewBag.prof = Url.Content(path);
                    }
                    // A detached User copying the loaded row is attached to a fresh context and
                    // only its cover property is flagged as modified, so SaveChanges updates that
                    // single column for this Id.
                    User us = new User() {Id=i, Lname = j.Lname, Password = j.Password, Fname = j.Fname, UserName = j.UserName, Email = j.Email, DOB = j.DOB, Gender = j.Gender };
                    // Setting cover on the loaded entity as well keeps ViewBag.us in step with
                    // what was just saved.
                    j.cover = filename;
                    us.cover = j.cover;
                    us.dp = j.dp;
                    using (projectEntities dbase = new projectEntities())
                    {
                        dbase.Users.Attach(us);
                        dbase.Entry(us).Property(x => x.cover).IsModified = true;
                        dbase.SaveChanges();
                    }
                }
                // The view is rendered directly rather than redirected to prof, which is why all
                // three ViewBag keys are filled above.
                return View("prof");
            }
            else
            {
                // Same fallback as prof: rebuild the cover and profile URLs from the stored
                // filenames or the default images.
                if (Session["Id"] == null)
                {
                    return View("~/Views/Home/Index.cshtml");
                }
                int uid = int.Parse(Session["Id"].ToString());
                foreach (var j in cx.Users.Select(x => x).Where(y => y.Id == uid))
                {
                    ViewBag.us = j;
                    if (j.cover == null)
                    {
                        ViewBag.cvr = Url.Content("~/Images/welcome.jpg");
                    }
                    else
                    {
                        string path="~/Images/" + j.Id + "cover/" + j.cover;
                        ViewBag.cvr = Url.Content(path);
                    }
                    if (j.dp == null)
                    {
                        if (j.Gender == "Male")
                        {
                            ViewBag.prof = Url.Content("~/Images/male.jpg");
                        }
                        else
                        {
                            ViewBag.prof = Url.Content("~/Images/female.jpg");
                        }
                    }
                    else
                    {
                        string path = "~/Images/" + j.Id + "dp/" + j.dp;
                        ViewBag.prof = Url.Content(path);
                    }
                }
                return View("prof");
            }
        }
        public ActionResult savedp()
        {
            // Mirrors Save but targets the "{id}dp/" folder and the dp column; here the profile
            // URL comes from the new file and the cover URL from the stored value.
            Guid name = Guid.NewGuid();
            if (Session["Id"] == null)
            {
                return View("~/Views/Home/Index.cshtml");
            }
            int i = int.Parse(Session["Id"].ToString());
            HttpPostedFileBase uplodedimg = Request.Files[0];
            if (HomeController.IsPicture(uplodedimg))
            {
                string path = i + "dp/";
                string filename = name.ToString() + Path.GetFileName(uplodedimg.FileName);
                uplodedimg.SaveAs(Server.MapPath("~/Images/" + path + filename));
                ViewBag.prof = Url.Content("~/Images/" + path + filename);
                i = int.Parse(Session["Id"].ToString());
                foreach (var j in cx.Users.Select(x => x).Where(y => y.Id == i))
                {
                    ViewBag.us = j;
                    if (j.cover == null)
                    {
                        ViewBag.cvr = Url.Content("~/Images/welcome.jpg");
                    }
                    else
                    {
                        path = "~/Images/" + j.Id + "cover/" + j.cover;
                        ViewBag.cvr = Url.Content(path);
                    }
                    User us = new User() { Id = i, Lname = j.Lname, Password = j.Password, Fname = j.Fname, UserName = j.UserName, Email = j.Email, DOB = j.DOB, Gender = j.Gender };
                    // cover is copied unchanged; only dp takes the new filename, so both values on
                    // the copy match the row before attaching.
                    us.cover = j.cover;
                    j.dp= filename;
                    us.dp = j.dp;
                    using (projectEntities dbase = new projectEntities())
                    {
                        dbase.Users.Attach(us);
                        // Marking only dp as modified leaves the other copied columns out of the
                        // generated update.
                        dbase.Entry(us).Property(x => x.dp).IsModified = true;
                        dbase.SaveChanges();
                    }
                }
                return View("prof");
            }
            else
            {
              
                // Rejected upload: nothing is saved and the profile view is rebuilt exactly as
                // prof would build it.
                if (Session["Id"] == null)
                {
                    return View("~/Views/Home/Index.cshtml");
                }
                int uid = int.Parse(Session["Id"].ToString());
                foreach (var j in cx.Users.Select(x => x).Where(y => y.Id == uid))
                {
                    ViewBag.us = j;
                    if (j.cover == null)
                    {
                        ViewBag.cvr = Url.Content("~/Images/welcome.jpg");
                    }
                    else
                    {
                        string path = "~/Images/" + j.Id + "cover/" + j.cover;
                        ViewBag.cvr = Url.Content(path);
                    }
                    if (j.dp == null)
                    {
                        if (j.Gender == "Male")
                        {
                            ViewBag.prof = Url.Content("~/Images/male.jpg");
                        }
                        else
                        {
                            ViewBag.prof = Url.Content("~/Images/female.jpg");
                        }
                    }
                    else
                    {
                        string path = "~/Images/" + j.Id + "dp/" + j.dp;
                        ViewBag.prof = Url.Content(path);
                    }
                }
                // Rendered as "prof" so the same view shows the page whether or not the upload was
                // accepted.
                return View("prof");
            }
        }
    }
}
