/*
 * Static build identity: bundle identifier, version string, numeric version code, and major and
 * minor version parts.
 */
using UnityEngine;

public class CurrentBundleVersion {
	
	public static readonly string bundleIdentifier="com.example.shooting";
	public static readonly string version="1.6";
	public static readonly int versionCode=22;
	public static readonly int versionMajor=1;
	public static readonly int versionMinor=6;
}
