/*
 * The signature shared by every download event in IDownloadFileService.
 */
namespace GarsaVel.UpdateBAL
{
    public delegate void DownloadFileEventHandler(object sender, DownloadFileEventArgs e);
}
