// Stand-in for Xamarin.Essentials FilePickerFileType: the file types a pick offers, per platform.
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    public class FilePickerFileType
    {
        readonly IDictionary<DevicePlatform, IEnumerable<string>> fileTypes;

        public FilePickerFileType(IDictionary<DevicePlatform, IEnumerable<string>> fileTypes)
        {
            this.fileTypes = fileTypes;
        }
    }
}
