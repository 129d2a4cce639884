using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using TubeMarking.Models;

namespace Print
{
    public class PrintItem
    {
        /// <summary>
        /// 打印图像，每个段落的图像
        /// </summary>
        public Bitmap Image { get; set; }


        /// <summary>
        /// 打印控件
        /// </summary>
        public UIElement UIElement { get; set; }

        /// <summary>
        /// Must be non-null. Its order is the print order, and a paused task resumes by looking up
        /// its saved paragraph in this list.
        /// </summary>
        public List<ParagraphIndexInfo> Paragraphs { get; set; }
        public RepeatMode RepeatMode { get; set; }
        /// <summary>
        /// 物料
        /// </summary>
        public Material Material { get; set; }
        /// <summary>
        /// 切割模式
        /// </summary>
        public HalfCutMode HalfCutMode { get; set; }
        /// <summary>
        /// 半切刀切刀深度
        /// </summary>
        public int HalfCutDepth { get; set; }

        /// <summary>
        /// Copied from the current paragraph before each send.
        /// </summary>
        public int SplitLineOffset { get; set; }
        public int SplitLineLength { get; set; }
        /// <summary>
        /// 加热等级
        /// </summary>
        public int Density { get; set; }
        /// <summary>
        /// 当前Label是否是第一个
        /// </summary>
        public bool IsAtTheStart { get; set; }
        /// <summary>
        /// 当前Label是否是最后一个
        /// </summary>
        public bool IsAtTheEnd { get; set; }

        /// <summary>
        /// 左边距(单位：MM)
        /// </summary>
        public double MarginLeft { get; set; }
        /// <summary>
        /// 上边距(单位：MM)
        /// </summary>
        public double MarginTop { get; set; }
       
    }
}
