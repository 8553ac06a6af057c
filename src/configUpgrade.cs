/*
 * Static, writable build settings read at runtime, such as the game name, version, language and
 * platform that SppModel puts in its request forms.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Resource;
public class UpgradeConfig
{
    public static UpdateMode Mode;
    public static string AppVersion = "1.0.0.2";
    public static string Lan = "ZH_CN";
    public static string GameName = "M6_ANDROID_OUTER";
    public static string VersionBuild = "2017-03-08 18:37";
    public static string Origin = "u3d";
    public static string PlatForm = "ANDROID_YIJIE";
    public static string PlatFormId = "android";
    public static string PlatFormSdkLabel = "ANDROID_YIJIE";
    public static bool IsDevelopment = true;
}
