/*
 * Plain data holder for an Id plus three strings: Posted_By, Text and Picurl.
 */
using System.Web;

namespace pro.Models
{
    public class Post
    {
        public int Id { get; set; }
        public string Posted_By { get; set; }
        public string Text { get; set; }
        public string Picurl { get; set; }
    }
}
