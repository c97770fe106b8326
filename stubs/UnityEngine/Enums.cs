// Stand-in for Unity's plain enums and constant holders that src names: RuntimePlatform,
// NetworkReachability, SystemLanguage, SleepTimeout, CameraClearFlags, DepthTextureMode,
// RenderingPath, TextAnchor, TextAlignment, FontStyle, Rendering.ShadowCastingMode and
// Rendering.GraphicsDeviceType.
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXWebPlayer = 3,
		WindowsWebPlayer = 5,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		WebGLPlayer = 17,
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2,
	}

	/// <summary>
	/// Only five of Unity's languages are named here, with Unity's numbers; any other value, such
	/// as one cast from Unity's numbering, prints as its number instead of a language name.
	/// </summary>
	public enum SystemLanguage
	{
		Chinese = 6,
		English = 10,
		Japanese = 22,
		Korean = 23,
		Unknown = 42,
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4,
	}

	[System.Flags]
	public enum DepthTextureMode
	{
		None = 0,
		Depth = 1,
		DepthNormals = 2,
	}

	public enum RenderingPath
	{
		UsePlayerSettings = -1,
		VertexLit = 0,
		Forward = 1,
		DeferredLighting = 2,
		DeferredShading = 3,
	}

	public enum TextAnchor
	{
		UpperLeft, UpperCenter, UpperRight,
		MiddleLeft, MiddleCenter, MiddleRight,
		LowerLeft, LowerCenter, LowerRight,
	}

	public enum TextAlignment
	{
		Left, Center, Right,
	}

	public enum FontStyle
	{
		Normal, Bold, Italic, BoldAndItalic,
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		Off = 0,
		On = 1,
		TwoSided = 2,
		ShadowsOnly = 3,
	}

	public enum GraphicsDeviceType
	{
		OpenGLES2 = 8,
		OpenGLES3 = 11,
		Null = 4,
	}
}
