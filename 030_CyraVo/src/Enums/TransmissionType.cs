/*
 * Without explicit values, AliYunUploadTask is 0 and so is the default of an unset field.
 */
namespace CyraVo.Enums
{
    public enum TransmissionType
    {
        AliYunUploadTask,
        AliYunDownloadTask,
        HttpDownloadTask
    }
}
