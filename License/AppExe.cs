/// <summary>
/// Has no members; in the shown code MainForm uses it only as the type of EditorOptions.
/// </summary>
public sealed class AppExe
{
}
