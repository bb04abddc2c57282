using System.IO;

namespace FredCK.EvdeLio.FileBrowser
{
	/// <summary>
	/// Per-resource-type settings for storage paths and extension filtering.
	/// </summary>
	public interface ITypeConfig
	{
		#region Paths and Directories

		/// <summary>
		/// Directory and path getters for regular and quick-upload files.
		/// </summary>
		string GetFilesDirectory();
		string GetQuickUploadDirectory();
		string GetFilesPath();
		string GetQuickUploadPath();

		#endregion

		#region Properties

		/// <summary>
		/// Path to user files considering SERVER_DIR.
		/// </summary>
		string FilesAbsolutePath
		{
			get;
			set;
		}

		/// <summary>
		/// Path to quick uploaded files considering 'SERVER_DIR'.
		/// </summary>
		string QuickUploadAbsolutePath
		{
			get;
			set;
		}

		/// <summary>
		/// Path to user files relative to the document root.
		/// </summary>
		string FilesPath
		{
			get;
			set;
		}

		/// <summary>
		/// Path to quick uploaded files relative to the document root.
		/// </summary>
		string QuickUploadPath
		{
			get;
			set;
		}
		#endregion

		#region Filter items

		/// <summary>
		/// Allowed file extensions. If array empty all extensions are allowed
		/// </summary>
		string[] AllowedExtensions
		{
			get;
			set;
		}

		/// <summary>
		/// Denied file extensions.
		/// </summary>
		string[] DeniedExtensions
		{
			get;
			set;
		}

		/// <summary>
		/// Check if the extension is allowed.
		/// </summary>
		/// <param name="extension">Extension with '.'(dot).</param>
		bool CheckIsAllowedExtension(string extension);
		#endregion
	}
}
