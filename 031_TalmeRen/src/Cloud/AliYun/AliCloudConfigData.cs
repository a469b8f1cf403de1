/*
 * Holds compile-time string constants for object storage access: bucket names, object-name path
 * segments, the access key pair, the service endpoint and directory prefixes. Several constants
 * hold the same bucket literal but are separate declarations.
 */
namespace TalmeRen.Cloud.AliYun
{
    public class AliCloudConfigData
    {
        public const string BucketName = "brasator-cloud-cour";
        /// <summary>
        /// BucketNameFromLessons, BucketName_brasator_cloud_sys and LessonRecordBucketName share
        /// one literal. Because they are const, each value is compiled into every caller, so
        /// changing one needs those callers rebuilt.
        /// </summary>
        public const string BucketNameFromLessons = "brasator-cloud-sys";

        public const string BucketName_brasator_cloud_image = "brasator-cloud-image";
        public const string BucketName_brasator_cloud_sys = "brasator-cloud-sys";

        public const string ObjectNameSegment_brasator_cloud_image = "courseware";
  
        public const string ObjectNameSegment_brasator_cloud_sys = "courseware";

        /// <summary>
        /// accesskey
        /// </summary>
        public const string AccessKeyId = "<ACCESS_KEY_ID>";
        /// <summary>
        /// SecretKey
        /// </summary>
        public const string AccessKeySecret = "<ACCESS_KEY_SECRET>";

        public const string Endpoint = "http://oss-cn-beijing.aliyuncs.com";

        public const string LessonRecordBucketName = "brasator-cloud-sys";
        public const string LessonRecordBucketDir = "rd";

        public const string NormalUploadDir = "normal/upload";

        public const string CloudCoursewareBucketName = "brasator-cloud-xbdx";

        public const string CloudCoursewarePDFShare = "brasator-cloud-pdfshare";


        public const string BucketNameImage = "brasator-cloud-image";
        public const string BucketDirImage = "pf";
    }
}
