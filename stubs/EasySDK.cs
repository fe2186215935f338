// Stand-in for the platform SDK's share and feedback services, which are not rebuilt here: each call
// prints what the service is asked to do, on standard output.
public static class EasySDK
{
    public static void CallShare(string title, string text) => System.Console.WriteLine("share: " + text);
    public static void CallFeedBack() => System.Console.WriteLine("feedback: opened");
}
