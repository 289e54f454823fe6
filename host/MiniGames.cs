// Builds the four mini-game scenes that portals load.
using UnityEngine;
using UnityEngine.SceneManagement;
using static Host.SceneKit;

namespace Host
{
    public static class MiniGames
    {
        public static void Register()
        {
        }
    }
}
