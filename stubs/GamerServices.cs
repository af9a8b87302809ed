// A stand-in for XNA's Microsoft.Xna.Framework.GamerServices, a sign-in and marketplace service
// that MonoGame does not have. It is not rebuilt: the component does nothing, the controlling
// player is a signed-in local profile that is no guest, the guide is never shown, and the game is
// in trial mode (unpaid). Only a test's own call may set IsTrialMode.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public abstract class Gamer
    {
        private static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers { get { return signedInGamers; } }
    }

    public class SignedInGamer : Gamer
    {
        public bool IsGuest { get { return false; } }
    }

    public class SignedInGamerCollection
    {
        private readonly SignedInGamer localProfile = new SignedInGamer();

        public SignedInGamer this[PlayerIndex index] { get { return localProfile; } }
    }

    public static class Guide
    {
        public static bool IsVisible { get { return false; } }

        public static bool IsTrialMode { get; internal set; } = true;
    }
}
