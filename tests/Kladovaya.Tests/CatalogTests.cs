/*
 * Checks the catalogue's size, that it is sorted by Order, and that every people has masks
 * pointing back to it and to its pictures.
 */
using System.Linq;
using Xunit;

namespace Kladovaya.Tests
{
    public class CatalogTests
    {
        [Fact]
        public void AllPeoplesInOrderWithMasksJoinedToTheirPictures()
        {
            var all = Catalog.All;
            Assert.Equal(59, all.Count);
            Assert.Equal(all.OrderBy(p => p.Order).ToList(), all);
            foreach (var p in all)
            {
                Assert.NotEmpty(p.Masks);
                foreach (var m in p.Masks)
                {
                    // Reference identity: the mask must hold this very people instance.
                    Assert.Same(p, m.People);
                    Assert.Equal(p.Folder + "/" + m.Id + ".svg", m.Svg);
                }
            }
        }
    }
}
