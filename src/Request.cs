/*
 * Friend request entity: RU_ID sends to U_Id, and Status holds pending, Accepted or Rejected.
 */
namespace pro
{
    using System;
    
    public class Request
    {
        public int Id { get; set; }
        public Nullable<int> U_Id { get; set; }
        public Nullable<int> RU_ID { get; set; }
        public string Status { get; set; }
    }
}
