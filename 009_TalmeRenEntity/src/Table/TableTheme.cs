/*
 * Holds the visual theme of a table: border brush, thickness and dotted style, header background
 * and foreground, two row backgrounds and a theme type. Each setter returns early when the new
 * value equals the current one. Otherwise it stores the value and raises PropertyChanged through
 * Prism's expression overload, which takes the name from the lambda so it follows renames.
 */
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Enumerates;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Security;
using System.Windows.Markup;
using System.Windows.Media;

namespace TalmeRen.Entity.Table
{
	/// <summary>
	/// 表格主题
	/// </summary>
	public class TableTheme : NotificationObject
	{
        /// <summary>
        /// A new theme starts with a border thickness of 2, while the brushes start null and the
        /// enum values at their defaults.
        /// </summary>
        double borderThickness = 2;

        Brush tableBorderBrush;

		Brush headerBackground;

		Brush headerForeground;

		Brush singleRowBackground;

		Brush doubleRowBackground;

		SWDottedStyle borderStyle;

        ThemeType themeType;
        public Brush TableBorderBrush
        {
            get
            {
                return tableBorderBrush;
            }
            set
            {
                // == on Brush compares references, so assigning a different brush object of the
                // same color still raises the notification.
                if (tableBorderBrush == value)
                {
                    return;
                }

                tableBorderBrush = value;
                RaisePropertyChanged(() => TableBorderBrush);
            }
        }

        public Brush HeaderBackground
		{
			get
			{
				return headerBackground;
			}
			set
			{
				if (headerBackground == value)
				{
					return;
				}

				headerBackground = value;
                RaisePropertyChanged(() => HeaderBackground);
			}
		}

		public Brush HeaderForeground
		{
			get
			{
				return headerForeground;
			}
			set
			{
				if (headerForeground == value)
				{
					return;
				}

				headerForeground = value;
                RaisePropertyChanged(() => HeaderForeground);
			}
		}

		public Brush SingleRowBackground
		{
			get
			{
				return singleRowBackground;
			}
			set
			{
				if (singleRowBackground == value)
				{
					return;
				}

				singleRowBackground = value;
                RaisePropertyChanged(() => SingleRowBackground);
			}
		}

		public Brush DoubleRowBackground
		{
			get
			{
				return doubleRowBackground;
			}
			set
			{
				if (doubleRowBackground == value)
				{
					return;
				}

				doubleRowBackground = value;
                RaisePropertyChanged(() => DoubleRowBackground);
			}
		}

        public ThemeType ThemeType
        {
            get
            {
                return themeType;
            }
            set
            {
                if (themeType == value)
                {
                    return;
                }

                themeType = value;
                RaisePropertyChanged(() => this.ThemeType);
            }
        }

        public double BorderThickness
        {
            get
            {
                return borderThickness;
            }
            set
            {
                // The double comparison is exact, so 2 and 2.0000001 count as different values and
                // notify.
                if (borderThickness == value)
                {
                    return;
                }

                borderThickness = value;
                RaisePropertyChanged(() => BorderThickness);
            }
        }

        [TypeConverter(typeof(SWDottedStyle))]
		public SWDottedStyle BorderStyle
		{
			get
			{
				return borderStyle;
			}
			set
			{
				if (borderStyle == value)
				{
					return;
				}

				borderStyle = value;
                RaisePropertyChanged(() => BorderStyle);
			}
		}
	}
}
