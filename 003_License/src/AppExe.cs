public sealed class AppExe
{
}
