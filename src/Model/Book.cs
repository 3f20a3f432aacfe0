/*
 * A Book row mapped by sqlite-net, in which catalogue, genre, editorial and language are plain
 * strings that BookDao matches by value.
 */
namespace ElvaLin.Model
{
    public class Book
    {
        /// <summary>
        /// Id is 0 until Insert assigns the next value.
        /// </summary>
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }
        public string Description { get; set; }
        public string Language { get; set; }
        public string LiteraryGenre { get; set; }
        public string Editorial { get; set; }
        public string Published { get; set; }

        public string Pages { get; set; }
        public string Catalogue { get; set; }
        public string Isbn { get; set; }
        public string Author { get; set; }
        public string Title { get; set; }
        public string Picture { get; set; }
        public bool IsBorrowed { get; set; } 
        public int Uses { get; set; }

        public string PicturePath {
            get
            {
                // No separator is added here, so ImagesFolderPath must end with one; PictureMan
                // writes to the same joined path.
                return App.ImagesFolderPath + Picture;
            }
        }
    }
}
