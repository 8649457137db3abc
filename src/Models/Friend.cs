/*
 * Plain data class whose F_Id may be null while U_Id cannot.
 */
using System.Web;

namespace pro.Models
{
    public class Friend
    {
        public int Id { get; set; }   
        public int U_Id { get; set; }
        public int? F_Id { get; set; }
       
    }
}
