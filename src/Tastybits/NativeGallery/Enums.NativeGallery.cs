/*
 * Declares two enums without explicit values, so members are numbered from zero in order.
 * ExifOrientation therefore places ORIENTATION_NORMAL through ORIENTATION_ROTATE_270 at 1 to 8, in
 * line with the EXIF orientation codes.
 */
namespace Tastybits.NativeGallery
{
	public enum ExifOrientation
	{
		ORIENTATION_UNDEFINED,
		ORIENTATION_NORMAL,
		ORIENTATION_FLIP_HORIZONTAL,
		ORIENTATION_ROTATE_180,
		ORIENTATION_FLIP_VERTICAL,
		ORIENTATION_TRANSPOSE,
		ORIENTATION_ROTATE_90,
		ORIENTATION_TRANSVERSE,
		ORIENTATION_ROTATE_270
	}
	
	public enum ImagePickerType
	{
		UIImagePickerControllerSourceTypePhotoLibrary,
		UIImagePickerControllerSourceTypeCamera,
		UIImagePickerControllerSourceTypeSavedPhotosAlbum
	}
}
