/*
 * Rasterizes a GDI+ metafile, given as a path, a stream or a Metafile, into a GDI+ Image and a WPF
 * BitmapSource. Assigning any source calls Reset, which disposes the previous metafile and image
 * and drops the cached bitmap source. Image is drawn into a screen-compatible GDI bitmap whose
 * size comes from Width, Height and the metafile's own size. ImageSource is built from Image
 * through a temporary file. Background, Width and Height must be set before either result is
 * built.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Interop;
using System.Windows;
using Color = System.Windows.Media.Color;
using Size = System.Drawing.Size;

namespace Dravenex.Windows.Media
{
	/// <summary>
	/// Renders a metafile to a GDI+ image and a frozen WPF bitmap, each cached until the source
	/// changes; building the bitmap releases the GDI+ image, which a later read of Image renders
	/// again. Any stream passed in stays owned by the caller; only the Metafile and Image are
	/// disposed here.
	/// </summary>
	public class MetaFileDecoder : IDisposable
	{
		private string _metaFilePath;
		private Stream _metaFileStream;
		private Metafile _metaFile;
		private Image _image;
		private System.Windows.Media.Imaging.BitmapSource _imageSource;
		[DllImport ("Gdi32.dll")]
		private static extern bool DeleteObject (IntPtr hgdi);

		private Color _colorBackground = Colors.White;
		/// <summary>
		/// -1 means unset; CalculateRenderingSize then derives that side from the metafile's aspect
		/// ratio or takes its native size.
		/// </summary>
		private int _width = -1;
		private int _height = -1;

		#region Constructors

		public MetaFileDecoder()
		{
		}

		public MetaFileDecoder(string metaFilePath)
		: this(metaFilePath, Colors.White)
		{
		}

		public MetaFileDecoder(string metaFilePath, Color colorBackground)
		{
			this.MetaFilePath = metaFilePath;
			this.ColorBackground = colorBackground;
		}

		public MetaFileDecoder(Stream metaFileStream)
		: this(metaFileStream, Colors.White)
		{
		}

		public MetaFileDecoder(Stream metaFileStream, Color colorBackground)
		{
			this.MetaFileStream = metaFileStream;
			this.ColorBackground = colorBackground;
		}

		#endregion
		#region Public Methods & Properties

		/// <summary>
		/// The old metafile and images are disposed before the new file is opened; if the open
		/// throws, no metafile stays loaded.
		/// </summary>
		public string MetaFilePath
		{
			get
			{
				return _metaFilePath;
			}
			set
			{
				Reset();
				_metaFilePath = value;
				_metaFile = new Metafile(_metaFilePath);
			}
		}

		public Stream MetaFileStream
		{
			get
			{
				return _metaFileStream;
			}
			set
			{
				Reset();
				_metaFileStream = value;
				_metaFile = new Metafile(_metaFileStream);
			}
		}

		/// <summary>
		/// The assigned metafile is disposed by the next Reset or by Dispose.
		/// </summary>
		public Metafile MetaFile
		{
			get
			{
				return _metaFile;
			}
			set
			{
				Reset();
				_metaFile = value;
			}
		}

		/// <summary>
		/// Null when no metafile is loaded, in which case each read tries to render again.
		/// </summary>
		public Image Image 
		{
			get
			{
				if(_image == null)
				{
					_image = GenerateImage();
				}
				return _image;
			}
		}

		public System.Windows.Media.Imaging.BitmapSource ImageSource
		{
			get
			{
				if(_imageSource == null)
				{
					_imageSource = GenerateImageSource();
				}
				return _imageSource;
			}
		}

		public Color ColorBackground
		{
			get
			{
				return _colorBackground;
			}
			set
			{
				// The background is baked into the cached images, so it cannot change once
				// Image or ImageSource has been built.
				if(_image == null && _imageSource == null)
				{
					_colorBackground = value;
				}
				else
				{
					throw new NotSupportedException();
				}
			}
		}

		public int Width
		{
			get
			{
				return _width;
			}
			set
			{
				if(_image == null && _imageSource == null)
					_width = value;
				else
					throw new NotSupportedException();
			}
		}
		public int Height
		{
			get
			{
				return _height;
			}
			set
			{
				if (_image == null && _imageSource == null)
					_height = value;
				else
					throw new NotSupportedException();
			}
		}
		public void Dispose()
		{
			this.Reset();
		}

		#endregion
		#region Private Methods & Properties

		/// <summary>
		/// A transparent background goes through the white-keyed path; any other color is painted
		/// under the metafile. The GDI handle is deleted in finally because FromHbitmap copies its
		/// pixels into a new GDI+ image.
		/// </summary>
		private Image GenerateImage()
		{
			Image image = null;
			IntPtr hBitmap = IntPtr.Zero;

			try
			{
				if(_colorBackground == Colors.Transparent)
				{
					image = GenerateTransparentImage();
				}
				else
				{
					hBitmap = GenerateBitmap(_colorBackground);
					if(hBitmap != IntPtr.Zero)
					{
						image = Image.FromHbitmap(hBitmap);
					}
				}

			}
			finally
			{
				if(hBitmap != IntPtr.Zero)
				{
					Win32.DeleteObject(hBitmap);
				}
			}

			return image;
		}

		/// <summary>
		/// Returns a GDI bitmap handle that the caller must delete, or zero when no metafile is
		/// loaded. Failures of GetDC, CreateCompatibleDC or CreateCompatibleBitmap throw, and
		/// finally releases the graphics, the memory DC and the screen DC.
		/// </summary>
		private IntPtr GenerateBitmap(Color colorBackground)
		{
			IntPtr hBitmap= IntPtr.Zero;

			if(_metaFile != null)
			{
				IntPtr screenDC = IntPtr.Zero;
				IntPtr memoryDC = IntPtr.Zero;
				Graphics graphics = null;

				try
				{
					Size renderingSize;
					CalculateRenderingSize(_metaFile, out renderingSize);

					screenDC = Win32.GetDC(IntPtr.Zero);
					if(screenDC != IntPtr.Zero)
					{
						memoryDC = Win32.CreateCompatibleDC(screenDC);
						if(memoryDC != IntPtr.Zero)
						{
							hBitmap = Win32.CreateCompatibleBitmap(screenDC, renderingSize.Width, renderingSize.Height);
							if(hBitmap != IntPtr.Zero)
							{
								Win32.SetBitmapDimensionEx(hBitmap, (int)System.Math.Round(_metaFile.PhysicalDimension.Width), (int)System.Math.Round(_metaFile.PhysicalDimension.Height), IntPtr.Zero);
								// Drawing needs the bitmap selected into the memory DC; the
								// previous object is put back before the DC is deleted.
								IntPtr previousBmp = Win32.SelectObject(memoryDC, hBitmap);

								graphics = Graphics.FromHdc(memoryDC);
								graphics.Clear(ColorToDrawing(colorBackground));

								graphics.DrawImage(_metaFile, 0, 0, renderingSize.Width, renderingSize.Height);
								Win32.SelectObject(memoryDC, previousBmp);

							}
							else
							{
								throw new Win32Exception("Bitmap creation failed", "CreateCompatibleBitmap()", true);
							}
						}
						else
						{
							throw new Win32Exception("Memory DC creation failed", "CreateCompatibleDC()", true);
						}
					}
					else
					{
						throw new Win32Exception("Getting screen DC failed", "GetDC()", true);
					}
				}
				finally
				{
					if(graphics != null)
					{
						graphics.Dispose();
					}
					if(memoryDC != IntPtr.Zero)
					{
						Win32.DeleteDC(memoryDC);
					}
					if(screenDC != IntPtr.Zero)
					{
						Win32.ReleaseDC(IntPtr.Zero, screenDC);
					}
				}
			}
			return hBitmap;
		}
		/// <summary>
		/// Fills size from Width and Height and derives a missing side from the metafile's ratio
		/// using integer division. Example: a 400x200 metafile with Width 100 and Height -1 gives
		/// 100 by 100*200/400 = 50. If the metafile reports a zero width or height, size stays 0x0.
		/// </summary>
		private void CalculateRenderingSize(Metafile metaFile, out Size size)
		{
			size = new Size();
			if(metaFile.Width > 0 && metaFile.Height > 0)
			{
				if (_width >= 0)
				{
					if (_height >= 0)
					{
						size.Width = _width;
						size.Height = _height;
					}
					else
					{
						size.Width = _width;
						size.Height = (_width * metaFile.Height)/metaFile.Width;
					}
				}
				else
				{
					if (_height >= 0)
					{
						size.Width = (_height * metaFile.Width)/ metaFile.Height;
						size.Height = _height;

					}
					else
					{
						size.Width = metaFile.Width;
						size.Height = metaFile.Height;
					}
				}
			}
		}
		/// <summary>
		/// Renders on white and then keys white out, so white pixels drawn by the metafile itself
		/// also become transparent.
		/// </summary>
		private Image GenerateTransparentImage()
		{
			Bitmap image = null;
			IntPtr hBitmap = IntPtr.Zero;

			try
			{
				hBitmap = GenerateBitmap(Colors.White);
				if(hBitmap != IntPtr.Zero)
				{
					image = Bitmap.FromHbitmap(hBitmap);
					image.MakeTransparent(System.Drawing.Color.White);
				}
			}
			finally
			{
				if(hBitmap != IntPtr.Zero)
				{
					Win32.DeleteObject(hBitmap);
				}
			}

			return image;
		}
		/// <summary>
		/// PNG keeps the alpha channel for a transparent background; BMP is used otherwise. Both
		/// the saved file and the empty GetTempFileName file are deleted, and the result is frozen
		/// so it can be used across threads.
		/// </summary>
		private System.Windows.Media.Imaging.BitmapSource GenerateImageSource()
		{	
			System.Windows.Media.Imaging.BitmapSource imageSource = null;
			// GetTempFileName creates the file; the image goes to that name with an extension.
			string tempFile = System.IO.Path.GetTempFileName();
			string tempPath = tempFile;

			Image image = this.Image;
			if(image != null)
			{
				if(_colorBackground == Colors.Transparent)
				{
					tempPath += ".png";
					image.Save(tempPath, ImageFormat.Png);
				}
				else
				{
					tempPath += ".bmp";
					image.Save(tempPath, ImageFormat.Bmp);
				}

				imageSource = GetImage(tempPath);

				System.IO.File.Delete(tempPath);
				image.Dispose();
				_image = null;
			}
			System.IO.File.Delete(tempFile);

			if(imageSource != null && imageSource.CanFreeze)
			{
				imageSource.Freeze();
			}
			
			return imageSource;
		}

		/// <summary>
		/// Copies the file's pixels into a WPF bitmap through an HBITMAP, then deletes the handle
		/// and disposes the GDI+ bitmap, so the file is free for the caller to delete.
		/// </summary>
		private System.Windows.Media.Imaging.BitmapSource GetImage(string path)
		{
			System.Drawing.Bitmap bmp = new Bitmap(path);
			IntPtr ptr = bmp.GetHbitmap(); //obtain the Hbitmap
			System.Windows.Media.Imaging.BitmapSource bms =
				System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
				ptr,
				IntPtr.Zero,
				Int32Rect.Empty,
				System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
			DeleteObject(ptr); //release the HBitmap
			bmp.Dispose();
			return bms;
		}
		/// <summary>
		/// BitmapSource is not disposable, so it is only dropped; the image and the metafile are
		/// disposed.
		/// </summary>
		private void Reset()
		{
			if(_imageSource != null)
			{
				_imageSource = null;
			}

			if(_image != null)
			{
				_image.Dispose();
				_image = null;
			}
			if(_metaFile != null)
			{
				_metaFile.Dispose();
				_metaFile = null;
			}
		}

		private System.Drawing.Color ColorToDrawing(Color col)
		{
			return System.Drawing.Color.FromArgb(col.A, col.R, col.G, col.B);
		}

		#endregion
	}
}
