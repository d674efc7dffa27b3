using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ValteMex.NTM.MapModel;
using Xunit;

namespace NTM.Tests
{
    public class OrionMapTests
    {
        [Fact]
        public void AMapWithABackgroundLoadsWithTheImageBesideIt()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var map = Path.Combine(folder, "office.tgf");
                File.WriteAllLines(map, new[] { "comment: \"DisplayNameMap=Office\"", "comment: \"BackgroundImageName=office.jpg\"" });
                using (var image = new Bitmap(4, 4))
                {
                    image.Save(Path.Combine(folder, "office.jpg"), ImageFormat.Jpeg);
                }

                var background = Assert.Single(new OrionMap().GetDataFromOrionMap(map).Backgrounds);

                Assert.Equal("Office", background.DisplayNameMap);
                using (var stream = new MemoryStream(Convert.FromBase64String(background.BackgroundImage)))
                using (var loaded = new Bitmap(stream))
                {
                    Assert.Equal(new Size(4, 4), loaded.Size);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
