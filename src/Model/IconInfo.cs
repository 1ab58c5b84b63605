namespace SimpleRobot.Model
{
    /// <summary>
    /// 图标目录项与图标数据
    /// </summary>
    public class IconInfo
    {
        public ushort Width { get; set; }
        public ushort Height { get; set; }
        public byte ColorNum { get; set; }
        public byte Reserved { get; set; }
        /// <summary>
        /// Windows 要求必须为1
        /// </summary>
        public ushort Planes { get; set; } = 1;
        /// <summary>
        /// The bitmap IconHelper saves is 32 bits a pixel.
        /// </summary>
        public ushort PixelBit { get; set; } = 32;
        public uint ImageSize { get; set; }
        public uint ImageOffset { get; set; }
        public byte[] ImageData { get; set; }
    }
}
