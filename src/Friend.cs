/*
 * Entity linking user U_Id to friend F_Id, written on request acceptance.
 */
namespace pro
{
    using System;
    
    public class Friend
    {
        public int Id { get; set; }
        public int U_Id { get; set; }
        public Nullable<int> F_Id { get; set; }
    }
}
