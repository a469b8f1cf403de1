/*
 * Observable model of one page: its size, preview thumbnail size, background, element list,
 * animation flags, layout name and optional game data. The constructor picks the preview size once
 * from the page's aspect ratio, and later changes to DblWidth or DblHeight do not recompute it.
 * Most setters raise PropertyChanged, but Guid does not.
 */
using System;
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Pages.Background;

namespace TalmeRen.Entity.Pages
{
    /// <summary>
    /// 页面对象
    /// </summary>
    public class SWPage:NotificationObject
    {        
        /// <summary>
        /// Defaults to the four-character string "null", not a null reference, so a null check on
        /// StrChoseLayout never catches the default.
        /// </summary>
        private string strChoseLayout = "null";
        private Guid guid;
        private int intPageNumber;
        private SWBackground swBackground;
        private double dblWidth;
        private double dblHeight;
        private int previewWidth;
        private int previewHeight;
        private bool hasPageAnimation;
        private bool hasItemAnimation;
        private SWElementList lstSwElement;
        private bool blChangeBackground = true;
        private SWGameData gamedata = null;
        /// <summary>
        /// The default 1920 by 1080 gives 1080/1920 = 0.5625, so the preview is 142 by 80, close to
        /// 16:9. A 1024 by 768 page gives exactly 0.75 and a 107 by 80 preview, close to 4:3. The
        /// test is exact equality, so a ratio only near 0.75, such as 1366 by 1024, takes the wide
        /// branch. A zero width yields Infinity or NaN and also takes the wide branch.
        /// </summary>
        public SWPage(double width=1920,double height=1080)
        {
            // A new page starts with a brush background whose StrSourceOrKey is unset.
            swBackground = new SWBrushBackground();
            dblWidth = width;
            dblHeight = height;
            if (dblHeight/dblWidth==0.75)
            {
                previewHeight = 80;
                previewWidth = 107;
            }
            else
            {
                previewHeight = 80;
                previewWidth = 142;
            }
        }

        /// <summary>
        /// Setting Guid raises no change notification. The constructor leaves it as Guid.Empty
        /// until a caller assigns one.
        /// </summary>
        public Guid Guid
        {
            get { return guid; }
            set { guid = value; }
        }

        public int IntPageNumber
        {
            get { return intPageNumber; }
            set
            {
                intPageNumber = value;
                RaisePropertyChanged("IntPageNumber");
            }
        }
        
        public SWBackground SwBackground
        {
            get
            {
                return swBackground;
            }
            set
            {
                swBackground = value;     
                RaisePropertyChanged("SwBackground");
            }
        }

        public double DblWidth
        {
            get { return dblWidth; }
            set
            {
                dblWidth = value;
                RaisePropertyChanged("DblWidth");
            }
        }

        public double DblHeight
        {
            get { return dblHeight; }
            set
            {
                dblHeight = value;
                RaisePropertyChanged("DblHeight");
            }
        }

        public int PreviewWidth
        {
            get { return previewWidth; }
            set
            {
                previewWidth = value;
                RaisePropertyChanged("PreviewWidth");
            }
        }

        public int PreviewHeight
        {
            get { return previewHeight; }
            set
            {
                previewHeight = value;
                RaisePropertyChanged("PreviewHeight");
            }
        }

        public string StrChoseLayout
        {
            get { return strChoseLayout; }
            set
            {
                strChoseLayout = value;
                RaisePropertyChanged("StrChoseLayout");
            }
        }

        public bool HasPageAnimation
        {
            get { return hasPageAnimation; }
            set
            {
                hasPageAnimation = value;
                RaisePropertyChanged("HasPageAnimation");
            }
        }

        public bool HasItemAnimation
        {
            get { return hasItemAnimation; }
            set
            {
                hasItemAnimation = value;
                RaisePropertyChanged("HasItemAnimation");
            }
        }

        public SWElementList LstSwElement
        {
            // The list is created lazily, so the getter never returns null, even after null was
            // assigned; the lazy creation raises no change notification.
            get
            {
                if (lstSwElement == null)
                {
                    lstSwElement = new SWElementList();
                }
                return lstSwElement;
            }
            set { lstSwElement = value; RaisePropertyChanged("LstSwElement"); }
        }

        public bool BlChangeBackground
        {
            get { return blChangeBackground; }
            set
            {
                blChangeBackground = value;
                RaisePropertyChanged("BlChangeBackground");
            }
        }

        public SWGameData GameData
        {
            get
            {
                return gamedata;
            }
            set
            {
                gamedata = value;
                RaisePropertyChanged("GameData");
            }
        }

        /// <summary>
        /// A page is a game page exactly when GameData is non-null; assigning null makes it an
        /// ordinary page again.
        /// </summary>
        public bool IsGamePage()
        {
            return gamedata != null;
        }
    }
}
