namespace Kladovaya
{
    /// <summary>
    /// One mask of a people, with the texts that the program shows for it.
    /// </summary>
    public class Mask
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Look { get; set; }
        public string Meaning { get; set; }
        public string Wearer { get; set; }
        public string Entry { get; set; }
        public string Fear { get; set; }
        public string Session { get; set; }
        public string Cautions { get; set; }
        public RiteTime Time { get; set; }
        public string TimeNote { get; set; }

        /// <summary>
        /// The people whose Add took this mask.
        /// </summary>
        public People People { get; internal set; }

        /// <summary>
        /// The picture's path relative to the program's Masks folder: Folder/Id.svg.
        /// </summary>
        public string Svg
        {
            get { return People.Folder + "/" + Id + ".svg"; }
        }
    }
}
