/*
 * Supplies a logo as both an Image and an Icon, caching them as logo.png and logo.ico in a logo
 * folder under the current directory. DownImageByLogo reuses those files when both exist;
 * otherwise it downloads the image, saves it as PNG through GetPicThumbnail, then builds a
 * single-image .ico from it with SaveToIcon. creatIconInfo supplies the icon's image data: a 64 by
 * 64 bitmap without its file header, with the height field doubled and an empty mask appended.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;

namespace SimpleRobot.Model
{
    public class IconHelper
    {
        /// <summary>
        /// Errors are logged with the URL and give a null icon. Because image is assigned as soon
        /// as the PNG is loaded, it can be set even when building the icon fails.
        /// </summary>
        public static Icon DownImageByLogo(string url, ref Image image)
        {
            Icon icon = null;
            try
            {
                string localPath = Path.Combine(Directory.GetCurrentDirectory(), "logo");
                if (!Directory.Exists(localPath))
                    Directory.CreateDirectory(localPath);
                string localIconPath = Path.Combine(localPath, "logo.ico");
                string localImagePath = Path.Combine(localPath, "logo.png");
                // Both cached files must exist; if only one does, the logo is downloaded again and
                // both files are rewritten.
                if (File.Exists(localIconPath) && File.Exists(localImagePath))
                { 
                    icon = new Icon(localIconPath);
                    image = Image.FromFile(localImagePath);
                }
                else
                {
                    byte[] Bytes;
                    using (WebClient mywebclient = new WebClient())
                        Bytes = mywebclient.DownloadData(url);
                    using (MemoryStream ms = new MemoryStream(Bytes))
                    {
                        Image outImg = Image.FromStream(ms);
                        // GetPicThumbnail disposes outImg itself. When the save fails it returns
                        // false, and neither image nor icon is set.
                        if (GetPicThumbnail(outImg, localImagePath, 50))
                        {
                            image = Image.FromFile(localImagePath);
                            // The icon is built from the reloaded PNG, scaled to 64 by 64 pixels
                            // whatever the source size.
                            SaveToIcon(image, new Rectangle(0, 0, 64, 64), localIconPath);
                            icon = new Icon(localIconPath);
                            outImg.Dispose();
                            ms.Close();
                            ms.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper_Robot.WriteException("下载icon",ex,url,true);
            }
            return icon;
        }
        /// <summary>
        /// Saves as PNG with the given quality when an encoder described as PNG is found, otherwise
        /// in the image's original format, and reports whether the save worked. iSource is disposed
        /// in every case, so callers must not use it afterwards.
        /// </summary>
        public static bool GetPicThumbnail(Image iSource, string outPath, int quality)
        {
            ImageFormat tFormat = iSource.RawFormat;
            EncoderParameters ep = new EncoderParameters();

            long[] qy = new long[1];
            qy[0] = quality;

            EncoderParameter eParam = new EncoderParameter(Encoder.Quality, qy);
            ep.Param[0] = eParam;
            try
            {
                ImageCodecInfo[] arrayICI = ImageCodecInfo.GetImageEncoders();
                ImageCodecInfo pngICIinfo = null;
                for (int x = 0; x < arrayICI.Length; x++)
                {
                    if (arrayICI[x].FormatDescription.Equals("PNG"))
                    {
                        pngICIinfo = arrayICI[x];
                        break;
                    }
                }
                if (pngICIinfo != null)
                {
                    iSource.Save(outPath, pngICIinfo, ep);
                }
                else
                {
                    iSource.Save(outPath, tFormat);
                }
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                iSource.Dispose();
            }
        }
        /// <summary>
        /// Writes a one-image ICO file: a 6-byte header (reserved 0, type 1, count 1), a 16-byte
        /// directory entry, then the image bytes. The image therefore starts at byte 6 + 16 = 22,
        /// the ImageOffset set in creatIconInfo.
        /// </summary>
        private static void SaveToIcon(Image pic, Rectangle rect, string PathName)
        {
            try
            {
                IconInfo iconInfo = creatIconInfo(pic, rect);
                FileStream fs;
                // Create the new file.
                fs = new FileStream(PathName, FileMode.Create);
                ushort reserved = 0;
                ushort icon = 1;
                ushort imageCount = 1;
                byte[] bReserved = BitConverter.GetBytes(reserved);
                fs.Write(bReserved, 0, bReserved.Length);

                byte[] bIcon = BitConverter.GetBytes(icon);
                fs.Write(bIcon, 0, bIcon.Length);

                byte[] bImageCount = BitConverter.GetBytes(imageCount);
                fs.Write(bImageCount, 0, bImageCount.Length);

                // Width and height get one byte each, where 0 stands for 256; for this 64 by 64
                // icon both bytes are 64.
                fs.WriteByte(iconInfo.Width >= 256 ? (byte)0 : (byte)iconInfo.Width);
                fs.WriteByte(iconInfo.Height >= 256 ? (byte)0 : (byte)iconInfo.Height);
                fs.WriteByte(iconInfo.ColorNum);
                fs.WriteByte(iconInfo.Reserved);
                //Windows 要求必须为1，否则或出现异常
                byte[] bPlanes = BitConverter.GetBytes(iconInfo.Planes);
                fs.Write(bPlanes, 0, bPlanes.Length);

                byte[] bPixelBit = BitConverter.GetBytes(iconInfo.PixelBit);
                fs.Write(bPixelBit, 0, bPixelBit.Length);

                byte[] bImageSize = BitConverter.GetBytes(iconInfo.ImageSize);
                fs.Write(bImageSize, 0, bImageSize.Length);

                byte[] bImageOffset = BitConverter.GetBytes(iconInfo.ImageOffset);
                fs.Write(bImageOffset, 0, bImageOffset.Length);

                fs.Write(iconInfo.ImageData, 0, iconInfo.ImageData.Length);
                fs.Close();
            }
            catch (Exception ex)
            {
                LogHelper_Robot.WriteException("logo对应数据", ex, "", true);
            }
        }
        /// <summary>
        /// Draws the whole of pic scaled into a rect-sized bitmap and returns its bytes in the form
        /// an icon entry needs.
        /// </summary>
        private static IconInfo creatIconInfo(Image pic, Rectangle rect)
        {
            Bitmap outImage = new Bitmap(rect.Width, rect.Height);
            Graphics g = Graphics.FromImage(outImage);
            g.DrawImage(
                pic,
                rect,
                new Rectangle(0, 0, pic.Width, pic.Height),
                GraphicsUnit.Pixel
            );
            g.Dispose();
            MemoryStream ms = new MemoryStream();
            outImage.Save(ms, ImageFormat.Bmp);
            outImage.Dispose();
            IconInfo iconInfo = new IconInfo();
            iconInfo.Width = (ushort)rect.Width;
            iconInfo.Height = (ushort)rect.Height;
            //由于第一位是头标识（14字节）
            ms.Position = 14;
            // After the 14-byte file header is skipped, ImageData begins with the bitmap info
            // header, so bytes 8 to 11 below are its height field.
            iconInfo.ImageData = new byte[ms.Length - ms.Position];
            ms.Read(iconInfo.ImageData, 0, iconInfo.ImageData.Length);
            //设置新图标的高度（见说明）
            byte[] height = BitConverter.GetBytes(((uint)(iconInfo.Height * 2)));
            iconInfo.ImageData[8] = height[0];
            iconInfo.ImageData[9] = height[1];
            iconInfo.ImageData[10] = height[2];
            iconInfo.ImageData[11] = height[3];

            // The mask rows follow the colour rows: one bit a pixel, each row padded to 4 bytes,
            // all zero so that every pixel is drawn.
            iconInfo.ImageData = iconInfo.ImageData.Concat(new byte[(rect.Width + 31) / 32 * 4 * rect.Height]).ToArray();
            //计算新的图标数据的大小
            iconInfo.ImageSize = (uint)iconInfo.ImageData.Length;
            //计算新的图标数据的偏移量
            iconInfo.ImageOffset = 22;
            return iconInfo;
        }
    }
}
