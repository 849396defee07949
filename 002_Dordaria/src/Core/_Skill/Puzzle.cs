/*
 * A skill with only a default constructor, so all its behaviour comes from Skill.
 */
namespace Dordaria.Core._Skill {
public class Puzzle : Skill {
    public Puzzle() : base() {
    }
}
}
