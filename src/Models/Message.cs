/*
 * Plain data holder whose S_Id, R_Id and Time are nullable and may stay unset.
 */
using System;
using System.Web;

namespace pro.Models
{
    public class Message
    {
        public int Id { get; set; }
        public int? S_Id { get; set; }
        public int? R_Id { get; set; }
        public string Text { get; set; }
        public DateTime? Time { get; set; }
    }
}
