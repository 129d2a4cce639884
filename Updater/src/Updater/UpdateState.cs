/*
 * Stages an update run passes through, followed by its three possible end states.
 */
namespace Updater
{
    /// <summary>
    /// 更新状态
    /// </summary>
    public enum UpdateState
    {
        Checking,
        Downloading,
        UnzipFiles,
        ReplaceFiles,
        StartingApp,
        Completed,
        Cancelled,
        Failed
    }
}
