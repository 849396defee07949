/*
 * Plain enums with no behaviour; their order fixes the underlying numbers, so reordering members
 * changes any stored or cast value.
 */
namespace Dordaria.Core.ShortCut
{
    public enum Storage { MHand, MDeck, MGraveyard, EHand, EDeck, EGraveyard, Spawn }

    public enum Comparator { Higher, Lower, Equal, Higher_Equal, Lower_Equal, Highest, Lowest }

    public enum Int_Comparator { More, Less, Equal, More_Equal, Less_Equal, Different, None }

    public enum Effect_Range { near, attack_range, whole_map }

    public enum Select_Type { Selected, Random, All, self }
}
