/*
 * Tests the platform wrappers by setting Application.platform and checking what each one returns
 * or prints, then compiles every source file with Roslyn and expects no errors. The constructor
 * starts each test on IPhonePlayer, and Dispose restores that platform and turns HLog.DebugVersion
 * off, so a test that switches either one leaves the next test unaffected. Output is caught in two
 * ways. Capture swaps Console.Out for managed writes, and CaptureNative redirects process
 * descriptor 1 for writes that bypass Console. Parallel runs are disabled for the assembly because
 * the platform, the debug switch, Console.Out and descriptor 1 are shared process state.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit builds a new instance for every test and calls Dispose after it, so the constructor and
/// Dispose bracket each test.
/// </summary>
public class WrapperTests : IDisposable
{
	public WrapperTests()
	{
		Application.platform = RuntimePlatform.IPhonePlayer;
	}

	public void Dispose()
	{
		Application.platform = RuntimePlatform.IPhonePlayer;
		// The debug test turns this on, and the quiet object-log check expects it off.
		HLog.DebugVersion = false;
	}

	static string Capture(Action action)
	{
		// The original writer is kept so that the finally block can restore it even if the action
		// throws. Otherwise later output would go into a discarded StringWriter.
		TextWriter outWriter = Console.Out;
		StringWriter writer = new StringWriter();
		Console.SetOut(writer);
		try { action(); }
		finally { Console.SetOut(outWriter); }
		return writer.ToString();
	}

	/// <summary>
	/// POSIX descriptor calls loaded from libc, used only by CaptureNative.
	/// </summary>
	[DllImport("libc")] static extern int dup(int fd);
	[DllImport("libc")] static extern int dup2(int fd, int fd2);
	[DllImport("libc")] static extern int close(int fd);

	// What the native stand-in prints: its file descriptor 1, sent to a file for the call.
	public static string CaptureNative(Action action)
	{
		string path = Path.GetTempFileName();
		using (FileStream file = new FileStream(path, FileMode.Open, FileAccess.Write))
		{
			// Keeps a duplicate of the real standard output so it can be put back. dup2 then
			// points descriptor 1 at the temp file. The finally block restores descriptor 1 and
			// closes the duplicate so that no descriptor is left open.
			int saved = dup(1);
			dup2((int)file.SafeFileHandle.DangerousGetHandle(), 1);
			try { action(); }
			finally { dup2(saved, 1); close(saved); }
		}
		// Read only after the using block has closed the stream, so everything written through
		// descriptor 1 is in the file.
		return File.ReadAllText(path);
	}

	[Fact]
	public void HLogPrintsByMaskTypeAndDebugSwitch()
	{
		Assert.Equal("mask\n", Capture(() => HLog.Log("mask", 49)));
		Assert.Equal("", Capture(() => HLog.Log("one bit", 1)));
		Assert.Equal("info\n", Capture(() => HLog.LogInfo("info", eLogInfo.INFO)));
		Assert.Equal("", Capture(() => HLog.LogInfo("efforts", eLogInfo.EFFORTS)));
		// The object overload prints nothing while DebugVersion is off. Once it is on, the text
		// follows a prefix that ends in " : ".
		Assert.Equal("", Capture(() => HLog.Log((object)"quiet")));
		HLog.DebugVersion = true;
		Assert.EndsWith(" : loud\n", Capture(() => HLog.Log((object)"loud")));
	}

	[Fact]
	public void IOSHelperAsksTheDeviceOnlyOnIPhone()
	{
		Assert.Equal("02:00:00:00:0e:00", IOSHelper.GetDeviceMacAddress(IOSHelper.MAC_TYPE.LOCAL));
		Assert.Equal("02:00:00:00:0a:00", IOSHelper.GetDeviceMacAddress(IOSHelper.MAC_TYPE.WIFI));
		Assert.Equal("00000000-0000-4000-8000-000000000001", IOSHelper.GetDeviceIDFA());
		// CaptureNative is needed because the open-url text is written to descriptor 1 and never
		// passes through Console.Out.
		Assert.Contains("open url http://example.test", CaptureNative(() => IOSHelper.OpenURL("http://example.test")));

		// Off IPhonePlayer the helper gives fixed answers without asking the device: "0" for
		// either MAC type, an empty IDFA, and no output from OpenURL.
		Application.platform = RuntimePlatform.Android;
		Assert.Equal("0", IOSHelper.GetDeviceMacAddress(IOSHelper.MAC_TYPE.LOCAL));
		Assert.Equal(string.Empty, IOSHelper.GetDeviceIDFA());
		Application.platform = RuntimePlatform.WindowsEditor;
		Assert.Equal("0", IOSHelper.GetDeviceMacAddress(IOSHelper.MAC_TYPE.WIFI));
		Assert.Equal("", CaptureNative(() => IOSHelper.OpenURL("http://example.test")));
	}

	[Fact]
	public void MemoryIsInMegabytesOnIPhoneAnd1024Elsewhere()
	{
		float own = MemoryToolsWrapper.GetSelfUsedMemory();
		float working = Process.GetCurrentProcess().WorkingSet64 / 1024f / 1024f;
		// Allows a factor of two either way around the working set in megabytes. For example, a
		// 100 MB working set accepts anything from 50 to 200.
		Assert.InRange(own, working / 2, working * 2);
		Assert.True(MemoryToolsWrapper.GetFreeMemory() > 0);
		Assert.True(MemoryToolsWrapper.GetUsedMemory() > 0);

		Application.platform = RuntimePlatform.Android;
		// On any other platform all three memory queries return 1024 instead of measuring.
		Assert.Equal(1024f, MemoryToolsWrapper.GetFreeMemory());
		Assert.Equal(1024f, MemoryToolsWrapper.GetUsedMemory());
		Assert.Equal(1024f, MemoryToolsWrapper.GetSelfUsedMemory());
	}

	[Fact]
	public void PriroNorKeepsIdsAndAsksTheChannel()
	{
		PriroNorWrapper.SetGameId("g1");
		PriroNorWrapper.SetOpenId("o1");
		PriroNorWrapper.SetSessionId("s1");
		Assert.Equal("g1", PriroNorWrapper.GetGameId());
		Assert.Equal("o1", PriroNorWrapper.GetOpenId());
		Assert.Equal("s1", PriroNorWrapper.GetSessionId());
		// The three ids come back as stored, while the channel id comes from the wrapper's own
		// call.
		Assert.Equal("stub-channel", PriroNorWrapper.GetChannelId());
	}

	[Fact]
	public void WBKeepsTheLoginValuesAndAsksTheIdType()
	{
		// Read before any setter in this test, so 99 is what getType gives with no stored type.
		Assert.Equal(99, WBWrapper.getType());
		WBWrapper.setOpenID("open");
		WBWrapper.setToken("token");
		WBWrapper.setExpiration("3600");
		WBWrapper.setType(3);
		Assert.Equal("open", WBWrapper.getOpenID());
		Assert.Equal("token", WBWrapper.getToken());
		Assert.Equal("3600", WBWrapper.getExpiration());
		Assert.Equal(3, WBWrapper.getType());
		// GetIDType gives 2 even though setType stored 3, so it does not read the stored type.
		Assert.Equal(2, WBWrapper.GetIDType());
	}

	[Fact]
	public void ScriptsCompileForATargetOtherThanIOS()
	{
		// Four levels above the test output directory, which is where the sources sit next to the
		// tests folder.
		string src = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../src"));
		// Only TRACE is defined, so every conditional block that needs another symbol is left out.
		// That is what makes this a build for a target other than iOS.
		CSharpParseOptions options = new CSharpParseOptions(preprocessorSymbols: new[] { "TRACE" });
		// The check uses forward slashes, so it filters bin and obj output only on systems whose
		// paths use '/'.
		var trees = Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories)
			.Where(file => !file.Contains("/obj/") && !file.Contains("/bin/"))
			.Select(file => CSharpSyntaxTree.ParseText(File.ReadAllText(file), options, file));
		// References are the runtime's trusted platform assemblies plus the assembly that holds
		// Application.
		var references = ((string)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES")).Split(Path.PathSeparator)
			.Append(typeof(Application).Assembly.Location)
			.Select(file => MetadataReference.CreateFromFile(file));
		CSharpCompilation compilation = CSharpCompilation.Create("Assembly-CSharp", trees, references,
			new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
		// Only errors fail the test. Turning them into strings makes a failure list each message
		// and location.
		Assert.Empty(compilation.GetDiagnostics().Where(d => d.Severity == DiagnosticSeverity.Error).Select(d => d.ToString()));
	}
}
