/*
 * Serves the account and home-page requests: sign-up, login, logout, showing the signed-in user's
 * page, saving a picture post and returning posts as JSON. The signed-in user is tracked only by
 * Session["Id"]. Login and signup set it, logout clears it, and the other actions read it, falling
 * back to the Index view (or JSON false for posts) when it is missing. User lookups and post
 * storage go through the injected IHome, except save, which also reads cx.Users directly. Each
 * user's pictures live under Images/ in three folders named from the Id (Id 7 gives 7cover, 7dp
 * and 7post), which signup creates and the other actions build paths into.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.IO;
using pro.Models;
namespace pro.Controllers
{
    public class HomeController : Controller
    {      
        /// <summary>
        /// Every user and post operation goes through this instance, except the direct cx.Users
        /// queries in save.
        /// </summary>
        IHome home;
        //creating whole project entities here
        projectEntities cx = new projectEntities();
        /*********************matching Controller with IHome on run time**********************/
        public HomeController(IHome home)
        {
            this.home = home;
        }
        /***********************************Home Page**************************************/
        public int id, uid;
        
        public ActionResult Index()
        {
            return View();
        }
        public ActionResult search()
        {
            return View();
        }
        public ActionResult logout()
        {
            // Logout only clears the Id and leaves the session in place; home12, save and posts
            // treat a null Id as signed out.
            Session["Id"] = null;
            return View("Index");
        }
       
        /*************************************Home12*********************************/
        public ActionResult home12()
        {
            // Without an Id the page cannot be built, so Index is returned before int.Parse below
            // would fail on a null.
            if (Session["Id"] == null) 
            {
                return View("~/Views/Home/Index.cshtml");
            }
            string path;
            // getting userid here
            uid = int.Parse(Session["Id"].ToString());
           //get user name from userid
            User u = home.home12(uid); ViewBag.us = u;
            //get cover photo
            if (u.cover == null) { ViewBag.cvr = Url.Content("~/Images/welcome.jpg"); }
            else 
            {  
                 // A stored cover is a file in the user's own cover folder, e.g. Id 7 with cover
                 // welcome.jpg gives ~/Images/7cover/welcome.jpg; a null cover uses the shared
                 // image instead.
                 path = "~/Images/" + u.Id + "cover/" + u.cover; 
                 ViewBag.cvr = Url.Content(path); 
            }
            //get profile photo here
            if (u.dp == null) 
            {
                // Any Gender other than exactly "Male", including null, gets the female default.
                if (u.Gender == "Male")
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
                path = "~/Images/" + u.Id + "dp/" + u.dp;
                ViewBag.prof = Url.Content(path);
            }
            //load the home page here and thus clicking on the image you go to your homepage
            return View("homePage");
        }


        /**********************************Login Button ******************************/
        public ActionResult login(User u)
        {
            User e = home.login(u);//finding user using user name and password  from the database
            // A returned Id of 0 is treated as no matching user, so only a non-zero Id signs the
            // user in.
            if (e.Id != 0)//if there is a user exist
            {
                int id = e.Id;//get the id of the user
                Session["Id"] = id;//save it to session for future usage
                uid = e.Id;
                ViewBag.us = e;
                // Only the profile picture is set here; the cover entry that home12 fills is left
                // unset for homePage.
                ViewBag.prof = Url.Content("~/Images/" + id + "dp/" + e.dp);
                //go the the home page of the user
                return View("homePage");
            }
            //if there i no user exist the tell the user that either his username  or password is wrong
            ViewBag.error = "Invalid User Name or Password";
            return View("tmp");//view which tells that there is err
        }

        /// <summary>
        /// Returns the negation of home.CheckUserName as JSON, with GET allowed so it can be
        /// requested with GET.
        /// </summary>
        public JsonResult CheckUserName(User u)
        {
            bool b = home.CheckUserName(u);
            if (b) { return Json(false, JsonRequestBehavior.AllowGet); }
            return Json(true, JsonRequestBehavior.AllowGet);
        }

        /*************************************Sign Up **********************************/
        public ActionResult signup(User u)
        {
            // Database mai User check krdo chechk krdo
            bool b = home.CheckUserName(u);//check user name and password available in db
            // Signup goes ahead only when CheckUserName returns true; false stops at the tmp error
            // view before anything is saved.
            if (!b)
            {
                ViewBag.error = "User already exist";
                return View("tmp");
            }

            // Storing default cover photo and profile photos in database
            u.cover = "welcome.jpg";
            // The defaults are stored by name only; the file copies further down place them in the
            // user's own folders so the per-user paths built in home12 resolve.
            if (u.Gender == "Male") { u.dp = "male.jpg"; }
            else { u.dp = "female.jpg"; }
            // The Id is known only after this save, and every folder name below depends on it, so
            // it must come before the directories are created.
            u = home.signup(u); //saving user in db and returing back the user with its ID
           
            /*****************************TO setting Session on for 4 Minutes*****************************/
            Session["Id"] = u.Id;//Setting Session "Id" on
            // Timeout is in minutes and applies to this session alone.
            Session.Timeout = 4;//Session on for 4 Min
            uid = u.Id;
            /*****************************done to setting Session on*****************************/

            /*****************************Storing the Images by ID*****************************/
            string pathCover = "~/Images/" + uid + "cover";
            string pathDp = "~/Images/" + uid + "dp";
            string pathPost = "~/Images/" + uid + "post";
            // CreateDirectory does nothing when the folder already exists, so an existing folder
            // does not make signup fail.
            System.IO.Directory.CreateDirectory(Server.MapPath(pathCover));
            System.IO.Directory.CreateDirectory(Server.MapPath(pathDp));
            System.IO.Directory.CreateDirectory(Server.MapPath(pathPost));
            string path="";
            if (u.Gender=="Male") 
            { 
                path = "male.jpg";
                ViewBag.prof = Url.Content("~/Images/male.jpg");
            }
            else
            { 
                path = "female.jpg";
                ViewBag.prof = Url.Content("~/Images/female.jpg");
            }
            ViewBag.cvr = Url.Content("~/Images/welcome.jpg");
            string sourcePath = "/Images";
            string targetPath = pathDp;
            // Copies the shared default, e.g. Images/male.jpg into Images/7dp/male.jpg,
            // overwriting any earlier copy, so the stored dp name matches a real file in the
            // user's dp folder.
            string sourceFile = System.IO.Path.Combine(Server.MapPath(sourcePath), path);
            string destFile = System.IO.Path.Combine(Server.MapPath(targetPath), path);
            System.IO.File.Copy(sourceFile, destFile, true);

            // The same copy for the cover: Images/welcome.jpg goes to Images/7cover/welcome.jpg to
            // match the stored cover name.
            path = "welcome.jpg";
            sourcePath = "/Images";
            targetPath = pathCover;
            sourceFile = System.IO.Path.Combine(Server.MapPath(sourcePath), path);
            destFile = System.IO.Path.Combine(Server.MapPath(targetPath), path);
            System.IO.File.Copy(sourceFile, destFile, true);
            /*****************************done  Storing the Images by ID*****************************/

            return View("~/Views/Profile1/prof.cshtml");
        }


        // picture uploads keep one of these extensions, so no uploaded page is run from Images/
        static readonly string[] pictureTypes = { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" };
        /// <summary>
        /// True only for a non-empty file whose extension is in the list, compared in lower case so
        /// PHOTO.JPG passes.
        /// </summary>
        public static bool IsPicture(HttpPostedFileBase file)
        {
            return file.ContentLength > 0 && pictureTypes.Contains(Path.GetExtension(file.FileName).ToLowerInvariant());
        }

        /*************************************Save Button*************************************/
        [HttpPost]
        public ActionResult save(){
            // The Guid prefixes the stored file name so two uploads with the same original name do
            // not overwrite each other, e.g. cat.jpg is saved as the Guid text followed by
            // cat.jpg.
            Guid name   = Guid.NewGuid();
            if (Session["Id"] == null)//if session is expired go to index
            {
                return View("~/Views/Home/Index.cshtml");
            }
            int uid    = int.Parse(Session["Id"].ToString());
            //on save button
            var postedfile = Request.Files[0];
            if (IsPicture(postedfile))
            {
                // posting a new pic
                string pathForSaving = uid+"post/";            
                String filename = name.ToString()+Path.GetFileName(postedfile.FileName);
                postedfile.SaveAs(Server.MapPath("~/Images/" + pathForSaving + filename));
                uid = int.Parse(Session["Id"].ToString());
                // One post is saved for each matching user row; if no row matches, the file stays
                // on disk but no post record is made.
                var q = from x in cx.Users where x.Id == uid select x;
                foreach (var item in q)
                {
                    ViewBag.us = item;
                    pathForSaving = "~/Images/" + item.Id + "dp/" + item.dp;
                    ViewBag.prof = Url.Content(pathForSaving);
                    Post p = new Post();
                    // The poster's Id is stored as text; posts() uses it to rebuild the picture's
                    // folder.
                    p.Posted_By = uid.ToString();                                                                       
                    p.Text = Request["txt"];
                    // Only the generated file name is stored; posts() adds the /Images/{Id}post/
                    // prefix when reading.
                    p.Picurl = filename;
                    home.savepost(p);                                                        
                }

              return View("homePage");
             }
            // Reached when the upload is empty or has an unlisted extension: nothing is saved, and
            // the home page is rebuilt with the user's profile picture.
            if (Session["Id"] == null)//if session is expired go to index
            {
                return View("~/Views/Home/Index.cshtml");
            }
            int uid1 = int.Parse(Session["Id"].ToString());
            var q1 = from x in cx.Users where x.Id == uid1 select x;
            foreach (var item in q1)
            {
                ViewBag.us = item;
                 string path;
                if (item.dp == null)
                {
                    if (item.Gender == "Male")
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
                    //agr profile pic hai to 
                    path = "~/Images/" + item.Id + "dp/" + item.dp;
                    ViewBag.prof = Url.Content(path);
                }
            }
            return View("homePage");
        }
        public JsonResult posts()
        {
            if (Session["Id"] == null)
            {
                // When signed out this returns JSON false instead of a list, so callers must
                // handle both shapes.
                return Json(false, JsonRequestBehavior.AllowGet);
            }
            int uId = int.Parse(Session["Id"].ToString());
         List<Post>   list = home.getposts(uId);
         for (int i = 0; i < list.Count; i++)
         {
             // Turns each stored name into a site-relative URL in the poster's folder, e.g.
             // Posted_By "7" and Picurl "abccat.jpg" give /Images/7post/abccat.jpg.
             list[i].Picurl = "/Images/" + list[i].Posted_By + "post/" + list[i].Picurl;
         }
            return Json(list, JsonRequestBehavior.AllowGet);
        }
	}
}
