using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TalmeRen.Comment.UserControls;
using TalmeRen.Entity.Cloud.School;

namespace TalmeRen.Comment.ViewModels
{
    /// <summary>
    /// 班级学生名单：LstSwStudent 是班里的学生，LstStudentVM 的第一项是代表全班的“全”，其后是每个学生
    /// </summary>
    public class StudentListVM
    {
        private readonly UcStudentList ucStudentList;

        public StudentListVM(List<SWStudent> lstSwStudent, UcStudentList ucStudentList)
        {
            LstSwStudent = lstSwStudent;
            this.ucStudentList = ucStudentList;
        }

        /// <summary>
        /// 班级学生
        /// </summary>
        public List<SWStudent> LstSwStudent { get; private set; }

        /// <summary>
        /// 全班与学生卡片
        /// </summary>
        public ObservableCollection<StudentVM> LstStudentVM { get; private set; }

        /// <summary>
        /// 点评次数、头像背景色与头像
        /// </summary>
        public async Task InitData()
        {
            var lstBackground = ucStudentList.LstBackground;
            // The whole-class card takes the first background colour. Students also start at index
            // 0, so the first student shares that colour.
            var all = new SWStudent() { ID = "all", Name = "全班", Initials = "全", LogoBackground = lstBackground[0] };
            await Task.Factory.StartNew(() =>
            {
                for (int i = 0; i < LstSwStudent.Count; i++)
                {
                    var student = LstSwStudent[i];
                    // Every student must have a non-null LstComment.
                    student.CommentCount = student.LstComment.Sum(item => item.Count);
                    // Colours repeat in order; with 5 colours, the student at index 5 gets colour
                    // 0 again.
                    student.LogoBackground = lstBackground[i % lstBackground.Length];
                    student.Logo = CreateLogo(student);
                }
                // Runs after the loop, so it sums the counts just filled in.
                all.CommentCount = LstSwStudent.Sum(student => student.CommentCount);
                all.Logo = CreateLogo(all);
            });
            // Assigned only after the work is done, so LstStudentVM is null until InitData
            // finishes. The whole-class card is always first.
            LstStudentVM = new ObservableCollection<StudentVM>(new[] { all }.Concat(LstSwStudent).Select(student => new StudentVM(student)));
        }

        /// <summary>
        /// 头像：背景色的圆上写名字的后两个字，存为临时 png，返回其路径
        /// </summary>
        private static string CreateLogo(SWStudent student)
        {
            string dir = Path.Combine(Path.GetTempPath(), "TalmeRen", "CommentLogo");
            Directory.CreateDirectory(dir);
            // The file name is keyed by ID and colour, so a logo already on disk is reused across
            // runs. The name text is not part of the key.
            string file = Path.Combine(dir, student.ID + "_" + student.LogoBackground.TrimStart('#') + ".png");
            if (File.Exists(file))
            {
                return file;
            }
            // "王小明" gives "小明"; names of one or two characters are used whole.
            string text = student.Name.Length > 2 ? student.Name.Substring(student.Name.Length - 2) : student.Name;
            using (var bitmap = new Bitmap(120, 120))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var brush = new SolidBrush(ColorTranslator.FromHtml(student.LogoBackground)))
            using (var font = new Font("Microsoft YaHei", 36, FontStyle.Bold, GraphicsUnit.Pixel))
            using (var format = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                // 119 keeps the circle inside the 120-pixel bitmap, whose last pixel index is 119.
                graphics.FillEllipse(brush, 0, 0, 119, 119);
                graphics.DrawString(text, font, Brushes.White, new RectangleF(0, 0, 120, 120), format);
                bitmap.Save(file, ImageFormat.Png);
            }
            return file;
        }
    }
}
