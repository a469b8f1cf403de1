/*
 * Turns a bound value into something that can be shown as an icon. Convert first treats the value
 * as a resource key, then as a file path whose shell icon is extracted, and otherwise falls back
 * to the value's text. For shortcut files, GetIcon opens the shortcut through a COM shell object
 * and shows the target's icon, or one of two drawing resources when the target is a folder. Every
 * failure inside GetIcon becomes null, and ConvertBack always returns null.
 */
using IWshRuntimeLibrary;
using BribeRex.Common;
using TalmeRen.Utilities;
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Data;
using System.Windows.Media;

namespace BribeRex.Converters.Icons
{
    public class StringToIconsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                object resourceValue = null;
                try
                {
                    // Lookup failures are swallowed, so a value that is not a valid key simply
                    // goes on to the file-path check.
                    resourceValue = ServiceRegistry.WinBase.TryFindResource(value);
                }
                catch
                {
                }

                if (resourceValue == null)
                {
                    // A value that is not a string gives a null path here, and its ToString text
                    // is returned instead.
                    if (IOHelper.Instance.ExistsFile(value as string)) return GetIcon(value as string);
                    else return value.ToString();
                }
                return resourceValue;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        private ImageSource GetIcon(string ItemFilePath)
        {
            try
            {
                ImageSource source;
                // The comparison ignores case, so ".LNK" and ".lnk" both take the shortcut branch.
                if (string.Equals(".lnk", System.IO.Path.GetExtension(ItemFilePath), StringComparison.CurrentCultureIgnoreCase))
                {                    
                    // The COM type is created from its class id at runtime and then cast to
                    // WshShell.
                    Type t = Marshal.GetTypeFromCLSID(new Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8"));

                    WshShell treeh = (WshShell)Activator.CreateInstance(t);
                    IWshShortcut Shortcut = (IWshShortcut)treeh.CreateShortcut(ItemFilePath);

                    if (System.IO.File.Exists(Shortcut.TargetPath))
                    {
                        source = SystemIconHelper.ChangeBitmapToImageSource(Icon.ExtractAssociatedIcon(Shortcut.TargetPath).ToBitmap());
                    }
                    else if (Directory.Exists(Shortcut.TargetPath))
                    {
                        // A target ending in ":\", such as "C:\", gets the first drawing resource;
                        // any other folder gets the second.
                        if (Shortcut.TargetPath.EndsWith(@":\"))
                            source = ServiceRegistry.WinBase.TryFindResource("drawingImage_icon_bendicp") as System.Windows.Media.DrawingImage;
                        else
                            source = ServiceRegistry.WinBase.TryFindResource("drawingImage_icon_wenjj") as System.Windows.Media.DrawingImage;
                    }
                    else
                    {
                        // A shortcut whose target is neither an existing file nor an existing
                        // folder shows the .lnk file's own associated icon.
                        source = SystemIconHelper.ChangeBitmapToImageSource(Icon.ExtractAssociatedIcon(ItemFilePath).ToBitmap());
                    }
                }
                else
                    source = SystemIconHelper.ChangeBitmapToImageSource(Icon.ExtractAssociatedIcon(ItemFilePath).ToBitmap());
                return source;
            }
            catch
            {
                // Any COM, I/O or icon-extraction error ends here, so the caller receives null
                // instead of an exception.
                return null;
            }
        }
    }
}
