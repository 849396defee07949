/*
 * Card that acts when put into a hand rather than when cast by a player: RegisterListener hooks it
 * to GridEvent_Enter_Storage, and AfterEvent reacts when this card enters a Hand. If that hand's
 * hero has a current maximum HP above 45, it queues a cast of itself, whose Excute queues damage
 * equal to Original_hp for every piece in order; otherwise that hero gains 1 HP and 1 max HP.
 * Either way the card is then queued to move to the graveyard.
 */
using System.Collections;
using UnityEngine;
using Dordaria.Animation.UIAnimation;
using CustomPrint;
using Dordaria._GridEvent; 
namespace  Dordaria.Core._Spell
{
    public class Miracle_trial:Spell
    {
        public Miracle_trial():base()
        {
        }

        public override void Excute(GridEvent_Cast_Spell e)
        {
            // Excute acts only on a cast of this very card while it is in a hand; it does not read
            // e.target.
            if (e.TheSpell != this || Current_Postion != CardState.Hand)
                return;

            foreach (var pieces in Grid.Current.All_Pieces_Sorted_By_Order)
                GridEventManager.instance.EnQueueEvent(
                    new GridEvent_Damage() { Victim = pieces, source = this, Damage = pieces.Original_hp, Damage_Types = parameterD });
        }

        public override void AfterEvent(GridEvent e)
        {
            var e1 = e as GridEvent_Enter_Storage;
            
            if (e1 != null && e1.TheCard == this
                && e1.TheStorage is Hand)
            {
                // A hero with Current_Max_Hp 46 triggers the cast; at exactly 45 the hero is
                // healed instead.
                if (Grid.Current.GetHero_By_Side((e1.TheStorage as Hand).Side).Current_Max_Hp > 45)
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Cast_Spell() { TheSpell = this, Side = Side } );
                else
                    GridEventManager.instance.EnQueueEvent(
                        new GridEvent_Hero_Heal() { TheHero = Grid.Current.GetHero_By_Side((e1.TheStorage as Hand).Side), source = this, maxhp = 1, hp = 1 });
                GridEventManager.instance.EnQueueEvent(
                    new GridEvent_Transfer_Storage() 
                    { 
                        TheCard = this, 
                        Depart = e1.TheStorage,
                        Destination = Grid.Current.GetGraveyard_By_Side(Side) 
                    } );
            }
        }

        /// <summary>
        /// Subscribes to after-notifications of GridEvent_Enter_Storage; DisregisterListener
        /// removes the same subscription.
        /// </summary>
        public override void RegisterListener()
        {
            GridEvent_Enter_Storage.instance.RegisterAfter(this);
        }

        public override void DisregisterListener()
        {
            GridEvent_Enter_Storage.instance.DisregisterAfter(this);
        }


        /// <summary>
        /// Darkens the screen to 0.6 around a 7.5-second particle effect, then restores it and
        /// clears the given Performance's performing flag.
        /// </summary>
        IEnumerator Performe(Performance perfo,Transform trs,Darkenscreen darken)
        {
            darken.Darken(0.6f);
            GameObject particleObject = GameObject.Instantiate((particle.gameObject)) as GameObject;	//生成预设体 

            particleObject.transform.position = trs.position+new Vector3(0,0,0);
            particleObject.GetComponent<ParticleSystem>().Play();

            yield return new WaitForSeconds(7.5f);
            darken.Lighted();
            perfo.performing = false;
            StartCoroutine(GlobalConstants.DelayDestroy(particleObject, 30f));//延迟释放
            yield return null;
        }
    }
}
