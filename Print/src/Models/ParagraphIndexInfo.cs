namespace TubeMarking.Models
{
    /// <summary>
    /// 标签中要打印的一个段落
    /// </summary>
    public class ParagraphIndexInfo
    {
        /// <summary>
        /// 段落序号：告诉任务的 GetPrintImageHandler 画哪一段
        /// </summary>
        public int Index { get; set; }

        public int SplitLineOffset { get; set; }

        public int SplitLineLength { get; set; }
    }
}
