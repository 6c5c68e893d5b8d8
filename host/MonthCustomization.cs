/*
 * Builds month 1's customization and promises panels. Customization first calls PlayerPortrait to
 * fill the manager's option lists and portrait images. Each option's first entry then sets its
 * label and preview. Option<T> builds the arrows, label and preview shared by all five options.
 * Promises builds three Section pages, each a toggle group whose toggles carry Lua variable names
 * and whose Confirm button saves the section and moves to the next one.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Month 1's way in: the character customisation (five options cycled with arrows, the player's portrait in the
    /// HUD built from them) and the campaign promises (three sections of toggles, each choice a Lua variable).
    /// </summary>
    public static partial class MonthScene
    {
        /// <summary>The customisation panel, its container shown and hidden by its Animator, with the option lists and the player's portrait.</summary>
        static CustomizationPanel Customization(GameObject canvas, CharacterCustomizationManager manager, GameObject portraitParent)
        {
            // This must come first: every Option call below reads index 0 of the lists that
            // PlayerPortrait fills, and would fail on empty lists.
            PlayerPortrait(manager, portraitParent);
            CustomizationPanel panel = Ui.Make<CustomizationPanel>("CustomizationPanel", canvas);
            GameObject container = Ui.Make("CustomizationContainer", panel.gameObject, false);
            Ui.ShowHide(panel.gameObject, container);
            panel.characterCustomizationManager = manager;
            panel.promisesPanelDelay = 1f;
            // preview and label are reused across the five calls. Each pair is copied into its
            // option's fields right after the call, before the next call overwrites it.
            Image preview;
            TextMeshProUGUI label;
            // The first entries decide the starting preview. Side Part and Office have sprites, so
            // their previews are enabled. Clean Shaven and None have none, so those two previews
            // start disabled.
            panel.hairStyleOption = Option<HairStyleOption>("HairStyle", container, manager.customizationHairs[0].hairName, manager.customizationHairs[0].hairSprite, out preview, out label);
            panel.hairStyleOption.hairStyle = preview;
            panel.hairStyleOption.optionLabel = label;
            panel.facialHairOption = Option<FacialHairOption>("FacialHair", container, manager.customizationFacialHair[0].facialHairName, manager.customizationFacialHair[0].facialHairSprite, out preview, out label);
            panel.facialHairOption.facialHair = preview;
            panel.facialHairOption.optionLabel = label;
            panel.accessoriesOption = Option<AccessoriesOption>("Accessories", container, manager.customizationAccessories[0].accessoriesName, manager.customizationAccessories[0].accessoriesSprite, out preview, out label);
            panel.accessoriesOption.accessories = preview;
            panel.accessoriesOption.optionLabel = label;
            panel.backgroundOption = Option<BackgroundOption>("Background", container, manager.customizationBackgrounds[0].backgroundName, manager.customizationBackgrounds[0].backgroundSprite, out preview, out label);
            panel.backgroundOption.background = preview;
            panel.backgroundOption.optionLabel = label;
            panel.attireOption = Option<AttireOption>("Attire", container, manager.customizationAttires[0].attireName, manager.customizationAttires[0].attireSprite, out preview, out label);
            panel.attireOption.attire = preview;
            panel.attireOption.optionLabel = label;
            // Done calls CloseCustomizationPanel on the panel.
            Ui.Button("Done", container, "Done", panel, "CloseCustomizationPanel");
            return panel;
        }

        /// <summary>The customisation's option lists (blank placeholder sprites; no sprite draws nothing) and the player's portrait that InitializePortrait composes from them.</summary>
        public static void PlayerPortrait(CharacterCustomizationManager manager, GameObject portraitParent)
        {
            // Hair has three entries and every other list has two. Bald, Clean Shaven and None
            // carry no sprite.
            manager.customizationHairs = new List<CustomizationHair> { new CustomizationHair { hairName = "Side Part", hairSprite = Placeholder("HairSidePart") }, new CustomizationHair { hairName = "Bald" }, new CustomizationHair { hairName = "Slicked Back", hairSprite = Placeholder("HairSlickedBack") } };
            manager.customizationFacialHair = new List<CustomizationFacialHair> { new CustomizationFacialHair { facialHairName = "Clean Shaven" }, new CustomizationFacialHair { facialHairName = "Moustache", facialHairSprite = Placeholder("FacialHairMoustache") } };
            manager.customizationAccessories = new List<CustomizationAccessories> { new CustomizationAccessories { accessoriesName = "None" }, new CustomizationAccessories { accessoriesName = "Glasses", accessoriesSprite = Placeholder("AccessoriesGlasses") } };
            manager.customizationBackgrounds = new List<CustomizationBackground> { new CustomizationBackground { backgroundName = "Office", backgroundSprite = Placeholder("BackgroundOffice") }, new CustomizationBackground { backgroundName = "Flag", backgroundSprite = Placeholder("BackgroundFlag") } };
            manager.customizationAttires = new List<CustomizationAttire> { new CustomizationAttire { attireName = "Suit", attireSprite = Placeholder("AttireSuit") }, new CustomizationAttire { attireName = "Uniform", attireSprite = Placeholder("AttireUniform") } };

            // The five layers are created from background to accessories. Unity UI draws later
            // siblings over earlier ones, so this order stacks the accessories on top.
            GameObject portrait = Ui.Make("PlayerPortrait", portraitParent);
            manager.portraitBackground = Ui.Make<Image>("PortraitBackground", portrait);
            manager.portraitAttire = Ui.Make<Image>("PortraitAttire", portrait);
            manager.portraitHairStyle = Ui.Make<Image>("PortraitHairStyle", portrait);
            manager.portraitFacialHair = Ui.Make<Image>("PortraitFacialHair", portrait);
            manager.portraitAccessories = Ui.Make<Image>("PortraitAccessories", portrait);
        }

        /// <summary>An option of the customisation: its arrows, its label and its preview image, showing the first choice.</summary>
        static T Option<T>(string name, GameObject container, string firstName, Sprite firstSprite, out Image preview, out TextMeshProUGUI label) where T : MonoBehaviour
        {
            T option = Ui.Make<T>(name + "Option", container);
            // The arrows name PreviousOption and NextOption by string. The MonoBehaviour
            // constraint does not ensure that T has them.
            Ui.Button(name + "Previous", option.gameObject, "<", option, "PreviousOption");
            label = Ui.Text(name + "Label", option.gameObject, firstName);
            Ui.Button(name + "Next", option.gameObject, ">", option, "NextOption");
            preview = Ui.Make<Image>(name + "Preview", option.gameObject);
            preview.sprite = firstSprite;
            // A null sprite leaves the preview disabled rather than drawing an empty Image.
            preview.enabled = firstSprite != null;
            return option;
        }

        /// <summary>The promises panel, its container shown and hidden by its Animator: a section a promise, each section's choice confirmed with its button, then Next.</summary>
        static PromisesPanel Promises(GameObject canvas)
        {
            PromisesPanel panel = Ui.Make<PromisesPanel>("PromisesPanel", canvas);
            panel.promisesPanelContainer = Ui.Make("PromisesContainer", panel.gameObject, false);
            Ui.ShowHide(panel.gameObject, panel.promisesPanelContainer);
            // The container gets an Animator of its own, kept separately from the show/hide that
            // ShowHide sets up on the panel.
            panel.promisesPanelContainerAnimator = panel.promisesPanelContainer.AddComponent<Animator>();
            // The pages are added to sectionOptionsPanels in the order Economy, Diplomacy,
            // Immigration. For example, the Economy toggles carry PromiseVar.Economy_Privatise and
            // PromiseVar.Economy_Welfare.
            panel.economyToggleGroup = Section(panel, panel.promisesPanelContainer, panel.sectionOptionsPanels, "PromiseVar.", "Economy", "Diplomacy", "Privatise", "Welfare");
            panel.diplomacyToggleGroup = Section(panel, panel.promisesPanelContainer, panel.sectionOptionsPanels, "PromiseVar.", "Diplomacy", "Immigration", "Bluco", "Neutral");
            // The Immigration page also has a next section, named Summary, so all three pages get
            // a Confirm button.
            panel.immigrationToggleGroup = Section(panel, panel.promisesPanelContainer, panel.sectionOptionsPanels, "PromiseVar.", "Immigration", "Summary", "Open", "Closed");
            panel.nextButton = Ui.Button("Next", panel.promisesPanelContainer, "Next", panel, "ClosePromisesPanel");
            return panel;
        }

        /// <summary>
        /// A section page of a panel (promises, constitutional changes, emergency act, budget): a toggle a choice, setting
        /// the Lua variable {variablePrefix}Section_Choice when the section is saved; with a next section, its Confirm button
        /// saves the section (the panel's SaveSectionOptions) and goes on (GoToSection).
        /// </summary>
        static ToggleGroup Section(MonoBehaviour panel, GameObject container, List<GameObject> sectionOptionsPanels, string variablePrefix, string section, string nextSection, params string[] choices)
        {
            GameObject sectionPanel = Ui.Make(section + "Section", container);
            sectionOptionsPanels.Add(sectionPanel);
            ToggleGroup group = sectionPanel.AddComponent<ToggleGroup>();
            SectionOptionToggleGroup sectionGroup = sectionPanel.AddComponent<SectionOptionToggleGroup>();
            foreach (string choice in choices)
            {
                Toggle toggle = Ui.Toggle(section + choice, sectionPanel, sectionGroup, "OnToggleValueChanged");
                toggle.group = group;
                // For example, prefix PromiseVar., section Economy and choice Welfare give the
                // variable PromiseVar.Economy_Welfare on a toggle named EconomyWelfare.
                toggle.gameObject.AddComponent<SectionOptionToggle>().variableName = variablePrefix + section + "_" + choice;
                sectionGroup.toggles.Add(toggle);
            }
            // A null nextSection gives a page with toggles only and no Confirm button.
            if (nextSection == null) return group;
            sectionGroup.buttonToEnable = Ui.Button(section + "Confirm", sectionPanel, "Confirm", null, null);
            // Confirm starts non-interactable. Nothing in this method turns it back on; it is
            // handed to the SectionOptionToggleGroup as buttonToEnable.
            sectionGroup.buttonToEnable.interactable = false;
            // Persistent listeners run in the order they were added, so the page is saved before
            // GoToSection leaves it.
            sectionGroup.buttonToEnable.onClick.AddPersistentListener(panel, "SaveSectionOptions", sectionGroup);
            sectionGroup.buttonToEnable.onClick.AddPersistentListener(panel, "GoToSection", nextSection);
            return group;
        }

        /// <summary>
        /// Only the new Sprite's name is set.
        /// </summary>
        static Sprite Placeholder(string name) { return new Sprite { name = name }; }
    }
}
