/*
 * Post entity; Posted_By holds the author's user id as text.
 */
namespace pro
{
    public class Post
    {
        public int Id { get; set; }
        public string Posted_By { get; set; }
        public string Text { get; set; }
        public string Picurl { get; set; }
    }
}
