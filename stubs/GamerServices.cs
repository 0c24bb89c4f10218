// Stand-in for XNA 3.1's gamer services: the Guide (billing answers unpaid, sign-in is the typed
// command "N signin NAME", the storage selector picks this machine's disk at once), the signed-in
// gamers, and the avatars, which draw nothing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public class GamerPrivilegeException : Exception
    {
        public GamerPrivilegeException() : base("Nobody is signed in on that pad.") { }
    }

    public static class Guide
    {
        /// <summary>The game is unpaid; only a test's own call may switch this.</summary>
        public static bool IsTrialMode { get; internal set; } = true;

        /// <summary>The stand-in shows no guide.</summary>
        public static bool IsVisible { get { return false; } }

        public static void ShowMarketplace(PlayerIndex player)
        {
            if (Gamer.SignedInGamers[player] == null) throw new GamerPrivilegeException();
            StandIn.Terminal.Print("marketplace: no purchase can be made here; the game stays in trial");
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            StandIn.Terminal.Print("sign-in: type \"N signin NAME\" to sign NAME in on pad N (1-4)");
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            // The callback runs at once, before Begin returns, and always gets this machine's
            // disk. In XNA it runs later, after the player has chosen a device.
            IAsyncResult result = new CompletedResult { AsyncState = state };
            callback(result);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result) { return new StorageDevice(); }

        class CompletedResult : IAsyncResult
        {
            public object AsyncState { get; set; }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }

    public class GamerProfile
    {
        internal GamerProfile() { }
        public Texture2D GamerPicture { get; } = new Texture2D("gamerpicture");
    }

    public abstract class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
        public string Gamertag { get; internal set; }
    }

    public class SignedInGamer : Gamer
    {
        readonly GamerProfile profile = new GamerProfile();
        internal SignedInGamer(string gamertag) { Gamertag = gamertag; }
        /// <summary>
        /// Each gamer gets a random avatar when made, not the avatar of a real profile.
        /// </summary>
        public AvatarDescription Avatar { get; } = AvatarDescription.CreateRandom();
        public GamerProfile GetProfile() { return profile; }
    }

    public class SignedInGamerCollection
    {
        readonly SignedInGamer[] gamers = new SignedInGamer[4];
        /// <summary>The gamer signed in on that pad, or null.</summary>
        public SignedInGamer this[PlayerIndex index] { get { return gamers[(int)index]; } }
        internal void SignIn(PlayerIndex index, string gamertag) { gamers[(int)index] = new SignedInGamer(gamertag); }
    }

    public enum AvatarAnimationPreset
    {
        Celebrate, Clap, MaleConfused, MaleCry, MaleIdleCheckHand, MaleIdleShiftWeight, MaleIdleStretch, MaleLaugh
    }

    public struct AvatarExpression { }

    public class AvatarDescription
    {
        AvatarDescription() { }
        public bool IsValid { get { return true; } }
        public static AvatarDescription CreateRandom() { return new AvatarDescription(); }
    }

    public class AvatarRenderer
    {
        internal const int BoneCount = 71;
        public AvatarRenderer(AvatarDescription avatarDescription) { }
        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public void Draw(IList<Matrix> bones, AvatarExpression expression) { StandIn.Terminal.Avatars++; }
    }

    public class AvatarAnimation
    {
        public AvatarAnimation(AvatarAnimationPreset animationPreset)
        {
            // All bones stay at identity for every preset, so preset animations never move the
            // avatar here, unlike XNA's.
            BoneTransforms = Enumerable.Repeat(Matrix.Identity, AvatarRenderer.BoneCount).ToList().AsReadOnly();
        }
        TimeSpan position;
        public ReadOnlyCollection<Matrix> BoneTransforms { get; private set; }
        /// <summary>
        /// Always the default expression; XNA's follows the animation's current frame.
        /// </summary>
        public AvatarExpression Expression { get { return new AvatarExpression(); } }
        /// <summary>
        /// Only the private position moves; neither BoneTransforms nor Expression ever reads it.
        /// </summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop) { position += elapsedAnimationTime; }
    }
}
