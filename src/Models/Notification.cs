/*
 * Plain data holder pairing an Id with a nullable R_Id and a status string.
 */
using System.Web;

namespace pro.Models
{
    public class Notification
    {
        public int Id { get; set; }
        public int? R_Id { get; set; }
        public string status { get; set; }
    }
}
