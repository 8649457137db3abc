/*
 * Message entity: text with an optional time and two optional user ids, S_Id and R_Id.
 */
namespace pro
{
    using System;
    
    public class Message
    {
        public int Id { get; set; }
        public Nullable<int> S_Id { get; set; }
        public Nullable<int> R_Id { get; set; }
        public string Text { get; set; }
        public Nullable<System.DateTime> Time { get; set; }
    }
}
