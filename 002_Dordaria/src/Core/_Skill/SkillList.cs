/*
 * SkillList is a component on a Hero that turns its serialized skill prefabs into per-hero skill
 * instances on first access. Init clones each non-null entry under this object, assigns the hero
 * as its Me, registers it, and replaces the list with the clones. The inited flag makes this run
 * once. Init also subscribes to the end of the battle phase, and after each such event every
 * skill's per-turn use counter is reset to 0. Until Init runs, through Skills or directly, neither
 * the skills nor that reset are active.
 */
using System.Collections.Generic;
using UnityEngine;

using gridEvent = Dordaria._GridEvent;
using Dordaria._GridEvent;

namespace Dordaria.Core._Skill {
/// <summary>
/// The required Hero component is what GetComponent&lt;Hero&gt; finds in Init and in the Hero
/// getter.
/// </summary>
[RequireComponent(typeof(Hero))]
public class SkillList : MonoBehaviour, IGridEventListener {

    private bool inited = false;

    private Hero hero;

    [SerializeField, Tooltip("英雄技能列表")]
    private List<Skill> skills = new List<Skill>();

    public List<Skill> Skills {
        get {
            // Reading Skills triggers the one-time setup, so callers always get the registered
            // clones.
            Init();
            return skills;
        }
        // Assigning after Init replaces the list as given, without cloning or registering the new
        // entries.
        set {
            skills = value;
        }
    }

    public Hero Hero {
        get {
            if (hero == null) {
                hero = GetComponent<Hero>();
            }
            return hero;
        }
        set {
            hero = value;
        }
    }

    public void Init() {

        if (inited) {
            return;
        }

        hero = GetComponent<Hero>();

        List<Skill> rs = new List<Skill>();//register list
        foreach (var src in skills) {

            if (src == null) {
                continue;
            }

            // The clone is parented under this object, and later changes such as Me and the use
            // counters go to the clone rather than to the prefab entry.
            var rscript = Instantiate(src, transform);


            // Me must be set before Register, because skills compare Me.Side in their handlers.
            rscript.Me = hero;//重要
            rscript.Register();

            rs.Add(rscript);
        }

        // Null entries were skipped, so the stored list holds only registered clones.
        skills = rs;

        // Registered as an after-listener, so AfterEvent runs once the battle phase end event has
        // been processed.
        GridEvent_After_Battle_Phase_End.instance.RegisterAfter(this);

        inited = true;
    }

    public void BeforeEvent(GridEvent e) {

    }

    public void AfterEvent(GridEvent e) {
        // Every skill's per-turn use counter goes back to 0 at each battle phase end.
        foreach (var skill in skills) {
            skill.Already_use_per_turn = 0;
        }
    }
}
}
