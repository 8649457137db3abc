/*
 * Plain data holder whose U_Id and RU_ID are nullable, unlike Id, beside a Status string.
 */
using System.Web;

namespace pro.Models
{
    public class Request
    {
        public int Id { get; set; }
        public int? U_Id { get; set; }
        public int? RU_ID { get; set; }
        public string Status { get; set; }
    }
}
