/*
 * A Unity component that keeps six settings editable in the inspector: three strings and the three
 * flags exceptionLogging, autoUpload and updateManager. Unity_Serialize and Unity_Deserialize pass
 * these settings through Unity's serialized state writer and reader in one fixed order. Disabling
 * or destroying the component clears the application log callback. The crash-logging members
 * return fixed values: empty lists, a new empty form, an empty URL, false for connectivity, and
 * null for the version and the log sender.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HockeyAppAndroid : MonoBehaviour, IUnitySerializable {
	
	/// <summary>
	/// These placeholder defaults are overwritten when Unity_Deserialize reads the stored values.
	/// </summary>
	public string appID = "your-hockey-app-id";
	public string packageID = "your-package-identifier";
	public string serverURL = "your-custom-server-url";
	
	public bool exceptionLogging = false;	
	public bool autoUpload = false;
	public bool updateManager = false;

	public HockeyAppAndroid() { }

	protected internal HockeyAppAndroid(System.UIntPtr dummy) : base(dummy) { }
	
#region Public Methods
	
	void Awake() 
	{
	}

    void OnEnable()
    {
    }
		
	void OnDisable()
	{
		// Registering null removes any log handler, so log messages stop arriving after the
		// component is disabled. OnDestroy does the same in case the component is destroyed
		// without being disabled first.
		Application.RegisterLogCallback(null);
	}
	
    void OnDestroy()
    {
		Application.RegisterLogCallback(null);
    }
	
#endregion
	
#region Crash Logging
	
	// Constants for logging
	protected const string HOCKEYAPP_BASEURL = "https://rink.hockeyapp.net/";
	protected const string HOCKEYAPP_CRASHESPATH = "api/2/apps/[APPID]/crashes/upload";
	protected const int MAX_CHARS = 199800;

	protected const string LOG_FILE_DIR = "/logs/";
	
	protected void StartCrashManager(string urlString, string appID, bool updateManagerEnabled, bool autoSendEnabled)
	{
	}
	
	protected string GetVersion()
	{
		// The result is null, so a caller that compares or concatenates the version has to allow
		// for null.
		return null;
	}
	
	protected virtual List<string> GetLogHeaders() {
		return new List<string>();
	}
	
	protected virtual WWWForm CreateForm(string log) {
		return new WWWForm();
	}

	protected virtual List<string> GetLogFiles()
	{
		return new List<string>();
	}

	protected virtual IEnumerator SendLogs(List<string> logs)
	{
		// The result is null rather than an iterator, so a caller must check it before
		// enumerating.
		return null;
	}

	protected virtual void WriteLogToDisk(string logString, string stackTrace)
	{
		
	}
	
	protected virtual string GetBaseURL() {
		// Returns an empty string; neither the base URL constant nor serverURL is used here.
		return string.Empty;
	}
	
	protected virtual bool IsConnected ()
	{
		// Reports no connection unless a subclass overrides this method.
		return false;
	}

    protected virtual void HandleException(string logString, string stackTrace)
	{

	}
	
	public void  OnHandleLogCallback (string logString, string stackTrace, LogType type)
	{
	}
	
	public void OnHandleUnresolvedException (object sender, System.UnhandledExceptionEventArgs args)
    {
	}
	
#endregion

#region IUnitySerializable implementation
	
	/// <summary>
	/// The writes must stay in exactly the order Unity_Deserialize reads them. Swapping any two
	/// would load values into the wrong fields.
	/// </summary>
	public override void Unity_Serialize (int depth )
	{
		UnityEngine.Serialization.SerializedStateWriter.Instance.WriteString (this.appID);
		UnityEngine.Serialization.SerializedStateWriter.Instance.WriteString (this.packageID);
		UnityEngine.Serialization.SerializedStateWriter.Instance.WriteString (this.serverURL);
		UnityEngine.Serialization.SerializedStateWriter.Instance.WriteBoolean (this.exceptionLogging);
		// Aligns after each boolean so the next value starts on a boundary; the reader aligns at
		// the same three points.
		UnityEngine.Serialization.SerializedStateWriter.Instance.Align ();
		UnityEngine.Serialization.SerializedStateWriter.Instance.WriteBoolean (this.autoUpload);
		UnityEngine.Serialization.SerializedStateWriter.Instance.Align ();
		UnityEngine.Serialization.SerializedStateWriter.Instance.WriteBoolean (this.updateManager);
		UnityEngine.Serialization.SerializedStateWriter.Instance.Align ();
	}

	public override void Unity_Deserialize (int depth )
	{
		this.appID = UnityEngine.Serialization.SerializedStateReader.Instance.ReadString ();
		this.packageID = UnityEngine.Serialization.SerializedStateReader.Instance.ReadString ();
		this.serverURL = UnityEngine.Serialization.SerializedStateReader.Instance.ReadString ();
		this.exceptionLogging = UnityEngine.Serialization.SerializedStateReader.Instance.ReadBoolean ();
		UnityEngine.Serialization.SerializedStateReader.Instance.Align ();
		this.autoUpload = UnityEngine.Serialization.SerializedStateReader.Instance.ReadBoolean ();
		UnityEngine.Serialization.SerializedStateReader.Instance.Align ();
		this.updateManager = UnityEngine.Serialization.SerializedStateReader.Instance.ReadBoolean ();
		UnityEngine.Serialization.SerializedStateReader.Instance.Align ();
	}

	/// <summary>
	/// Every field is a string or a bool, so there are no object references to remap.
	/// </summary>
	public override void Unity_RemapPPtrs (int depth )
	{
	}
	
#endregion
}
