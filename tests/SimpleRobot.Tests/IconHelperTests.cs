/*
 * Checks that IconHelper.DownImageByLogo turns a 300-pixel logo read from a file URI into a
 * 64-pixel icon and hands back the full image through its ref parameter. It then checks that a
 * second call, naming a file that does not exist, still yields the same sizes. Both calls run with
 * the working directory switched to a fresh temporary folder.
 */
using SimpleRobot.Model;
using System;
using System.Drawing;
using System.IO;
using Xunit;

namespace SimpleRobot.Tests
{
    public class IconHelperTests
    {
        [Fact]
        public void DownImageByLogo_MakesA64PixelIcon_AndReadsItBackFromTheCache()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string logo = Path.Combine(folder, "source.png");
            using (var bitmap = new Bitmap(300, 300))
                bitmap.Save(logo);
            string current = Directory.GetCurrentDirectory();
            // Anything the helper writes relative to the working directory lands in the fresh
            // folder rather than the test output directory.
            Directory.SetCurrentDirectory(folder);
            try
            {
                Image image = null;
                Icon icon = IconHelper.DownImageByLogo(new Uri(logo).AbsoluteUri, ref image);
                Assert.Equal(64, icon.Width);
                Assert.Equal(300, image.Width);

                Image cachedImage = null;
                Icon cachedIcon = IconHelper.DownImageByLogo(new Uri(Path.Combine(folder, "missing.png")).AbsoluteUri, ref cachedImage);
                Assert.Equal(64, cachedIcon.Height);
                Assert.Equal(300, cachedImage.Height);
            }
            finally
            {
                // Restored in finally because every test shares the process working directory.
                Directory.SetCurrentDirectory(current);
            }
        }
    }
}
