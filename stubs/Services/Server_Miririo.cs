// Stand-in for the Miririo resource server: there is no server, and every resource the game needs is already here, so loading reports itself complete, online and up to date, with no failure.
public class Server_Miririo
{
    static Server_Miririo s_Instance;

    public static Server_Miririo Instance { get { return s_Instance ?? (s_Instance = new Server_Miririo()); } }

    public static int ServerProgress = 100;
    public static bool LoadFailed = false;
    public static int LoadFailedNumber = 0;
    public static string LoadFailedWord = string.Empty;
    public static bool IsOnline = true;
    public static bool IsOnlineUpdate = false;

    public bool ReloadresouceNeed = false;
}
