/*
 * Holds one object's name, description, story and an extra description in four languages as
 * serialized inspector fields. Each text is exposed through a property that reads or writes only
 * the copy for the current language. The language lives in a single static field, so every
 * instance follows the same setting and changing it through any instance switches all of them.
 * ContainsKeyWord searches these localized texts in widening layers chosen by a depth argument.
 */
using System;
using UnityEngine;
using Dordaria.Core;

namespace Dordaria.Other.Multiple_Language_Support
{
    public class Multiple_Language_Description : MonoBehaviour
    {
        /// <summary>
        /// Shared by all instances; it holds the enum's zero value until CurrentLanguage is first
        /// set.
        /// </summary>
        static GlobalConstants.LanguageSetting currentLanguage;
        [SerializeField]
        string Name_CN;
        [SerializeField]
        string Name_EN;
        [SerializeField]
        string Name_FR;
        [SerializeField]
        string Name_JP;

        /// <summary>
        /// [Multiline] gives these text fields a multi-line box in the inspector, while the name
        /// fields above stay single-line.
        /// </summary>
        [SerializeField]
        [Multiline]
        string Description_CN;
        [SerializeField]
        [Multiline]
        string Description_EN;
        [SerializeField]
        [Multiline]
        string Description_FR;
        [SerializeField]
        [Multiline]
        string Description_JP;

        [SerializeField]
        [Multiline]
        string Story_CN;
        [SerializeField]
        [Multiline]
        string Story_EN;
        [SerializeField]
        [Multiline]
        string Story_FR;
        [SerializeField]
        [Multiline]
        string Story_JP;

        [SerializeField]
        [Multiline]
        string AdditionnalDescription1_CN;
        [SerializeField]
        [Multiline]
        string AdditionnalDescription1_EN;
        [SerializeField]
        [Multiline]
        string AdditionnalDescription1_FR;
        [SerializeField]
        [Multiline]
        string AdditionnalDescription1_JP;
        /// <summary>
        /// Getter and setter both switch on CurrentLanguage; a language value outside CN, EN, FR
        /// and JP makes the getter return an empty string and the setter discard the value. The
        /// same pattern repeats for Description, Story and AdditionnalDescription1.
        /// </summary>
        public string Name
        {
            get
            {
                switch (CurrentLanguage)
                {
                    case GlobalConstants.LanguageSetting.CN:
                        return Name_CN;
                    case GlobalConstants.LanguageSetting.EN:
                        return Name_EN;
                    case GlobalConstants.LanguageSetting.JP:
                        return Name_JP;
                    case GlobalConstants.LanguageSetting.FR:
                        return Name_FR;
                }
                // Reached when CurrentLanguage holds a value with no case, such as an integer cast
                // to LanguageSetting.
                return string.Empty;
            }
            // Writes only the current language's field, so setting Name while CN is selected
            // leaves Name_EN, Name_FR and Name_JP untouched.
            set
            {
                switch (CurrentLanguage)
                {
                    case GlobalConstants.LanguageSetting.CN:
                        Name_CN = value;
                        break;
                    case GlobalConstants.LanguageSetting.EN:
                        Name_EN = value;
                        break;
                    case GlobalConstants.LanguageSetting.FR:
                        Name_FR = value;
                        break;
                    case GlobalConstants.LanguageSetting.JP:
                        Name_JP = value;
                        break;
                    default:
                        break;
                }
            }
        }
        public string Description
        {
            get
            {
                switch (CurrentLanguage)
                {
                    case GlobalConstants.LanguageSetting.CN:
                        return Description_CN;
                    case GlobalConstants.LanguageSetting.EN:
                        return Description_EN;
                    case GlobalConstants.LanguageSetting.FR:
                        return Description_FR;
                    case GlobalConstants.LanguageSetting.JP:
                        return Description_JP;
                }
                return string.Empty;
            }
            set
            {
                switch (CurrentLanguage)
                {
                    case GlobalConstants.LanguageSetting.CN:
                        Description_CN = value;
                        break;
                    case GlobalConstants.LanguageSetting.EN:
                        Description_EN = value;
                        break;
                    case GlobalConstants.LanguageSetting.FR:
                        Description_FR = value;
                        break;
                    case GlobalConstants.LanguageSetting.JP:
                        Description_JP = value;
                        break;
                    default:
                        break;
                }
            }
        }

        public string Story
        {
            get
            {
                switch (CurrentLanguage)
                {
                    case GlobalConstants.LanguageSetting.CN:
                        return Story_CN;
                    case GlobalConstants.LanguageSetting.EN:
                        return Story_EN;
                    case GlobalConstants.LanguageSetting.FR:
                        return Story_FR;
                    case GlobalConstants.LanguageSetting.JP:
                        return Story_JP;
                }
                return string.Empty;
            }
            set
            {
                switch (CurrentLanguage)
                {
                    case GlobalConstants.LanguageSetting.CN:
                        Story_CN = value;
                        break;
                    case GlobalConstants.LanguageSetting.EN:
                        Story_EN = value;
                        break;
                    case GlobalConstants.LanguageSetting.FR:
                        Story_FR = value;
                        break;
                    case GlobalConstants.LanguageSetting.JP:
                        Story_JP = value;
                        break;
                    default:
                        break;
                }
            }
        }

        public string AdditionnalDescription1
        {
            get
            {
                switch (CurrentLanguage)
                {
                    case GlobalConstants.LanguageSetting.CN:
                        return AdditionnalDescription1_CN;
                    case GlobalConstants.LanguageSetting.EN:
                        return AdditionnalDescription1_EN;
                    case GlobalConstants.LanguageSetting.FR:
                        return AdditionnalDescription1_FR;
                    case GlobalConstants.LanguageSetting.JP:
                        return AdditionnalDescription1_JP;
                }
                return string.Empty;
            }
            set
            {
                switch (CurrentLanguage)
                {
                    case GlobalConstants.LanguageSetting.CN:
                        AdditionnalDescription1_CN = value;
                        break;
                    case GlobalConstants.LanguageSetting.EN:
                        AdditionnalDescription1_EN = value;
                        break;
                    case GlobalConstants.LanguageSetting.FR:
                        AdditionnalDescription1_FR = value;
                        break;
                    case GlobalConstants.LanguageSetting.JP:
                        AdditionnalDescription1_JP = value;
                        break;
                    default:
                        break;
                }
            }
        }




        /// <summary>
        /// An instance property over the static field, so its setter affects every
        /// Multiple_Language_Description, not just this one.
        /// </summary>
        public GlobalConstants.LanguageSetting CurrentLanguage
        {
            get
            {
                return currentLanguage;
            }

            set
            {
                currentLanguage = value;
            }
        }


        /// <summary>
        /// Checks grow with depth: 0 or below searches Name only, 1 adds Description, 2 or more
        /// adds Story and AdditionnalDescription1, all in the current language. For example, a
        /// keyword found only in Story gives false at depth 1 and true at depth 2. Name is tested
        /// first and the method returns on the first hit.
        /// </summary>
        public bool ContainsKeyWord(string keyword, int depth)
        {
            // string.Contains is ordinal and case-sensitive, and it throws if the keyword or the
            // selected text is null; an empty keyword matches any non-null text.
            if (Name.Contains(keyword)) return true;

            if (depth >= 1 && Description.Contains(keyword))
                return true;


            // Story and AdditionnalDescription1 share one depth tier; Story is searched first and
            // a hit there skips the second search.
            if (depth >= 2 && (Story.Contains(keyword) || AdditionnalDescription1.Contains(keyword)))
                return true;


            return false;
        }
    }
}
