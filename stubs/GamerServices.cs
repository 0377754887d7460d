// Stand-in for Microsoft.Xna.Framework.GamerServices (the Xbox sign-in service), which is not
// rebuilt here: the player of this machine is always signed in under the machine's user name,
// and the guide is never on screen.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public class SignedInGamer
    {
        public string Gamertag { get { return System.Environment.UserName; } }
    }

    public static class Gamer
    {
        public static readonly SignedInGamerCollection SignedInGamers = new SignedInGamerCollection();
    }

    public class SignedInGamerCollection
    {
        readonly SignedInGamer local = new SignedInGamer();

        public SignedInGamer this[PlayerIndex index] { get { return local; } }
    }

    public static class Guide
    {
        public static bool IsVisible { get { return false; } }

        public static void ShowSignIn(int paneCount, bool onlineOnly) { }
    }
}
