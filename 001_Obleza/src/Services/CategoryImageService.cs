/*
 * Looks up a category image by index, first in an instance dictionary and then in the shared
 * ImagesHelper.CategoryImagesDictionary, and returns null when neither holds the key.
 */
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using System.Collections.Generic;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace Obleza.Services
{
    public class CategoryImageService
    {
        private Dictionary<int, ImageSource> _images;
        public CategoryImageService()
        {
            _images = new Dictionary<int, ImageSource>();
        }

        public ImageSource GetImage(int ImageIndex)
        {
            if (_images.ContainsKey(ImageIndex))
            {
                return _images[ImageIndex];
            }
            else if (ImagesHelper.CategoryImagesDictionary.ContainsKey(ImageIndex))
            {
                // The helper's value is cast to ImageSource, so a value of any other type throws
                // InvalidCastException.
                return (ImageSource)ImagesHelper.CategoryImagesDictionary[ImageIndex];
            }

            return null;
        }
    }
}
