using System.Collections.Generic;

namespace Kladovaya
{
    /// <summary>
    /// One people of the catalogue. Each subclass sets the fields and adds its masks in its
    /// constructor.
    /// </summary>
    public abstract class People
    {
        private readonly List<Mask> masks = new List<Mask>();

        public string Name { get; protected set; }
        public string Region { get; protected set; }
        public string Folder { get; protected set; }
        public string Tradition { get; protected set; }
        public string EntryGeneral { get; protected set; }
        public int Order { get; protected set; }

        /// <summary>
        /// The masks in the order they were added.
        /// </summary>
        public IReadOnlyList<Mask> Masks
        {
            // Returns the live list, not a copy, so later additions show here.
            get { return masks; }
        }

        protected void Add(Mask m)
        {
            // Each mask is linked back to this people as it is listed; a mask added to two peoples
            // points at the last one.
            m.People = this;
            masks.Add(m);
        }

        /// <summary>
        /// The people drop-down shows its items by ToString.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
