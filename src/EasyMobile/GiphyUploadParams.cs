/*
 * Plain settings struct for one gif upload; a default instance has null strings and isHidden set
 * to false.
 */
namespace EasyMobile
{
    public struct GiphyUploadParams
    {
        // Path of the local image file
        public string localImagePath;

        // URL of the source image
        public string sourceImageUrl;

        // User-defined tags of the gif
        public string tags;

        // Original web page of this gif
        public string sourcePostUrl;

        // Whether this gif should be hidden from search results
        public bool isHidden;
    }
}
