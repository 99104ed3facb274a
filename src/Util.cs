using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

public class Util 
{
	// Loads data from file and returns as a byte[]

	public static byte[] LoadFileToMemory(string filename)
	{
		// Path to where where generated .swf and FSCommandHandler.dll files are
		var fldr = Path.Combine(Application.streamingAssetsPath, filename);
		byte[] data = null;
		fldr = Scaleform.SFManager.GetScaleformContentPath() + filename; // for simulator
		
		try
		{
            using (var stream = new FileStream(fldr, FileMode.Open, FileAccess.Read))
            using (var reader = new System.IO.BinaryReader(stream))
            {
            		// Read all file data
                	data = reader.ReadBytes ((int)stream.Length);
            }
			// got data
			return data;
		}
		catch(System.Exception ex)
		{
			// Any I/O error, such as a missing file, is logged and swallowed, and the caller gets
			// null.
			Debug.Log (string.Format("Loading file failed with message = '{0}'", ex.Message));
		}
		
		return null;
	}
	/// <summary>
	/// Note: In most cases the default parameters are fine, if the application is going to use anything more
	/// complicated it may be useful to make your own version of this method.
	/// 
	/// Creates a Scaleform Flash .swf object
	/// fromByteStream if true load from memory if false, load from file.
	/// renderTarget if given, the movie is rendered off screen into this texture using its size.
	/// movieName if given, is used as the name of the movie.
	/// 
	/// Returns a T if successfull and null object if no camera object found or unable to load .swf 
	/// </summary>
	public static T CreateSwf<T>(string swfName, bool fromByteStream, Color32 backgroundColor, RenderTexture renderTarget = null, Scaleform.ScaleModeType scaleModeType = Scaleform.ScaleModeType.SM_ShowAll, string movieName = null)
	{	
		Scaleform.SFCamera camera = UnityEngine.Object.FindObjectOfType(typeof(Scaleform.SFCamera)) as Scaleform.SFCamera;
		
		if (camera == null)
		{
			return default(T);
		}
		
		int playState 			= 1;
		bool loopPlayback 		= false;
		bool notOnScreen 		= false;
		bool providedViewPort 	= true;
		
		int x 					= 0;
		int y 					= 0;
		int width 				= 0;
		int height 				= 0;
		int numBytes 			= 0;
		
		IntPtr pFileBytes		= IntPtr.Zero;
		byte[] data				=	null;
		
		// Check to see if we have an alternative viewport to use, if so, use that instead.
		if (renderTarget != null)
		{
			x 					= 0;
			y 					= 0;
			width 				= renderTarget.width;
			height 				= renderTarget.height;
			// Off-screen rendering uses the texture's full size from origin 0,0 rather than the
			// camera viewport.
			notOnScreen 		= true;
			providedViewPort 	= false;
		}
		// Otherwise use the camera's own viewport settings.
		else
		{		
			Scaleform.SFCamera.GetViewport(ref x, ref y, ref width, ref height);						
		}
		
		bool isCreated = false;
	
		if (fromByteStream) 
		{
			data = LoadFileToMemory(swfName); 
			
			// An empty file counts as a load failure, so isCreated stays false and default(T) is
			// returned.
			if (data != null && data.Length > 0) 
			{
				isCreated = true;
				numBytes = data.Length;
				
				pFileBytes = new IntPtr ();
				// The bytes are copied into unmanaged memory so native code gets a fixed block the
				// garbage collector cannot move.
				pFileBytes = System.Runtime.InteropServices.Marshal.AllocCoTaskMem (numBytes);
				System.Runtime.InteropServices.Marshal.Copy (data, 0, pFileBytes, numBytes);
			} else 
			{
				Debug.Log ("Unable to load swf from memory!");
			}
		}
		else
		{
			isCreated = true;
		}
		
		var fileName = Scaleform.SFManager.GetScaleformContentPath() + swfName;
				
		// When loading from file, pFileBytes stays IntPtr.Zero and numBytes 0; fileName is passed
		// in both modes.
		var creationParameters = new Scaleform.SFMovieCreationParams(fileName, playState, x, y, width , height, pFileBytes, numBytes,
				loopPlayback, renderTarget, backgroundColor, notOnScreen, scaleModeType, providedViewPort);

		if (movieName != null)
		{
			creationParameters.MovieName = movieName;
		}

		if (isCreated) 
		{				
			// T needs a public constructor taking the SFManager and SFMovieCreationParams, or
			// Activator throws instead of returning default.
			return (T)Activator.CreateInstance (typeof(T), camera.GetSFManager (), creationParameters);
		} 
		
		Debug.Log(string.Format("Unable to load swf named: {0}", swfName));
		return default(T);
	}
}
