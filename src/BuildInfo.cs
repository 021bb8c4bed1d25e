/*
 * Holds the build version and a texture-compression tag. Both are read once from the
 * Build/build_info text resource the first time BuildInfo is used. The text is split on spaces and
 * newlines: token 1 must be a Major.Minor.Build string and token 5 the tag. Any failure is
 * swallowed and keeps what was already set, so a missing resource leaves the version at 0.0.0000
 * and the tag as N.
 */
using System;
using UnityEngine;

public struct BuildVersion
{
	public Int32 majorVersion;
	public Int32 minorVersion;
	public Int32 build;
	
	public BuildVersion(Int32 majorVersion, Int32 minorVersion, Int32 build)
	{
		this.majorVersion = majorVersion;
		this.minorVersion = minorVersion;
		this.build = build;
	}
	
	public BuildVersion(string versionString)
	{
		// Should be in the form Major.Minor.Build
		Int32[] versionNumbers = Helper.ParseStringToIntArray(versionString, '.');

		this.majorVersion = versionNumbers[0];
		this.minorVersion = versionNumbers[1];
		this.build = versionNumbers[2];
	}

	public BuildVersion IncrementBuild()
	{
		return new BuildVersion(this.majorVersion, this.minorVersion, this.build + 1);
	}

	public override string ToString ()
	{
		// The build number is zero-padded to four digits, so (1, 2, 7) prints as 1.2.0007.
		return string.Format("{0}.{1}.{2:0000}", majorVersion, minorVersion, build);
	}
}

public static class BuildInfo
{
	public const Int32 VersionCode = 1;

	public static BuildVersion version;
	public static string textureCompression;

	static BuildInfo()
	{
		textureCompression = "N";

		LoadFromFile();
	}

	private static void LoadFromFile()
	{
		TextAsset buildInfo = null;

		try
		{
			buildInfo = Resources.Load ("Build/build_info") as TextAsset;

			string[] buildPackage = buildInfo.text.Split (new char[]{' ', '\n'});

			version = new BuildVersion(buildPackage [1]);

			textureCompression = buildPackage [5];
		}
		catch (Exception)
		{
		}
		finally
		{
			if (buildInfo != null)
			{
				// The asset is unloaded after reading, whether or not parsing succeeded.
				Resources.UnloadAsset (buildInfo);
			}
		}
	}
}
