using System;
using System.Collections;
using Dordaria.AI;
using Dordaria.Core;
using Dordaria.Other;
using Dordaria._GridEvent;

namespace Dordaria.NetCommunication
{
    /// <summary>
    /// A battle against the computer: the AI gives the decks and the map, and every request is
    /// carried out at once.
    /// </summary>
    public class GridnetworkLocal : Gridnetwork
    {
        public AIplayer Ai;

        public override IEnumerator Askdeck(int n)
        {
            return Ai.Askdeck(n);
        }

        public override void AskMap(Action<string> callback)
        {
            Ai.AskMap(callback);
        }

        protected override void Request(string request, Action<GridEvent_Use_Skill> callback = null)
        {
            CarryOut(request, callback);
        }

        /// <summary>
        /// A won stage asks the server for its chapter's rewards, and the main menu opens on the
        /// stage's sub-menu.
        /// </summary>
        public override void Finishgame(bool win)
        {
            MainSceneObjectActiver.UnlockObject = Ai.PositionInMainScene;
            if (win)
            {
                AssetBundleLoader.Current.StartCoroutine(GlobalConstants.DataBase.Unlock(Ai.levelname, s => CustomPrint.Q.print(s, CustomPrint.Q.PrintType.Net)));
            }
            base.Finishgame(win);
        }

        protected override string NextScene => Ai.Winscene;
    }
}
