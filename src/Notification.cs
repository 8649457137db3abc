/*
 * Entity holding notice text in status for the user given by R_Id.
 */
namespace pro
{
    using System;
    
    public class Notification
    {
        public int Id { get; set; }
        public Nullable<int> R_Id { get; set; }
        public string status { get; set; }
    }
}
