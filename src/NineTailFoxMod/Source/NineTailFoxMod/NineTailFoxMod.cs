/*
 * Makes things white when they are made, crafted or generated as a pawn's starting apparel, if
 * their def is a DisableApparelColor with ApparelColor set false, by patching the game through
 * Harmony. It also adds a trap building that gives small non-mechanoid pawns a hediff. Two patches
 * on the main-menu background share ModState: one looks up a hediff def and sets a flag, the other
 * reads that flag and writes log errors once.
 */
using RimWorld;
using System;
using System.Reflection;
using UnityEngine;
using Verse;
using Verse.Sound;
using HarmonyLib;

namespace NineTailedFox
{
    [StaticConstructorOnStartup]
    public static class NineTailedFox
    {
        static NineTailedFox()
        {
            // PatchAll applies every class in this assembly marked HarmonyPatch, and the id keeps
            // these patches apart from other mods' patches.
            var harmony = new Harmony("com.rimworld.Evtevel.NineTailedFox");
            harmony.PatchAll(Assembly.GetExecutingAssembly());
        }
    }

    [HarmonyPatch(typeof(RimWorld.PawnApparelGenerator))]
    [HarmonyPatch("GenerateStartingApparelFor")]
    public static class PawnApparelColorPatch
    {
        [HarmonyPostfix]

        private static void Postfix(ref Pawn pawn)
        {
            if (pawn.apparel == null)
            {
                return;
            }

            var apparel = pawn.apparel.WornApparel;

            for (int i = 0; i < apparel.Count; i++)
            {
                // Defs of any other class, or with ApparelColor left at its default true, are
                // skipped.
                if (!(apparel[i].def is DisableApparelColor customDef && !customDef.ApparelColor))
                {
                    continue;
                }

                apparel[i].SetColor(Color.white);
                apparel[i].SetColor(Color.black);
                apparel[i].SetColor(Color.white);
            }
        }
    }

    [HarmonyPatch(typeof(GenRecipe))]
    [HarmonyPatch("PostProcessProduct")]
    public static class ProductColorPatch
    {
        [HarmonyPrefix]

        private static void Prefix(ref Thing product)
        {
            if (!(product is ThingWithComps twc))
            {
                return;
            }

            if (!(twc.def is DisableApparelColor customDef && !customDef.ApparelColor))
            {
                return;
            }

            twc.SetColor(Color.white);
        }
    }

    [HarmonyPatch(typeof(ThingMaker))]
    [HarmonyPatch("MakeThing")]
    public static class MadeThingColorPatch
    {
        [HarmonyPostfix]

        private static void Postfix(ref Thing __result)
        {
            if (!(__result is ThingWithComps twc))
            {
                return;
            }

            if (!(twc.def is DisableApparelColor customDef && !customDef.ApparelColor))
            {
                return;
            }

            twc.SetColor(Color.white);
            twc.SetColor(Color.black);
            twc.SetColor(Color.white);
        }
    }

    public class DisableApparelColor : ThingDef
    {
        /// <summary>
        /// Because this defaults to true, only defs that set it false in XML are recoloured.
        /// </summary>
        public bool ApparelColor = true;
    }

    [HarmonyPatch(typeof(RimWorld.UI_BackgroundMain))]
    [HarmonyPatch("BackgroundOnGUI")]
    public static class RjwDetectionPatch
    {
        [HarmonyPostfix]
        private static void Postfix()
        {
            // This postfix runs after every background draw, so the lookup repeats while the menu
            // shows; GetNamedSilentFail returns null when the def is absent.
            try
            {
                ModState.RJW_BabyState = DefDatabase<HediffDef>.GetNamedSilentFail("RJW_BabyState");
                if (ModState.RJW_BabyState == null)
                {
                    ModState.DRNTF_RJWDetect = false;
                }
                else
                {
                    ModState.DRNTF_RJWDetect = true;
                }
            }
            catch (Exception)
            {
                ModState.DRNTF_RJWDetect = false;
                ModState.RJW_BabyState = null;
            }
        }
    }


    [HarmonyPatch(typeof(RimWorld.UI_BackgroundMain))]
    [HarmonyPatch("BackgroundOnGUI")]
    internal static class RjwWarningPatch
    {
        [HarmonyPrefix]
        private static bool Prefix()
        {
            // Prefixes run before postfixes on the same method, so the flag set by the detection
            // patch is only seen from the next draw on.
            if (ModState.DRNTF_RJWDetect)
            {
                // DRNTF_DoNotLoop limits the log window and errors to the first detecting draw,
                // and nothing here resets it.
                if (!ModState.DRNTF_DoNotLoop)
                {
                    Log.TryOpenLogWindow();
                    Log.Error("Kurin moder: Attention! Do not post content of adult on the Internet. You can safely ignore this error.");
                    Log.Error("쿠린 제작자: 주의! 인터넷에 성인 콘텐츠를 게시하지 마십시오. 이 오류는 무시해도 됩니다.");
                    ModState.DRNTF_DoNotLoop = true;
                }

                // Returning true lets the original BackgroundOnGUI run in every case.
                return true;
            }

            return true;
        }
    }

    [DefOf]
    public static class DRNTF_HediffDefOf
    {
        /// <summary>
        /// The DefOf system fills this from a HediffDef with the same defName.
        /// </summary>
        public static HediffDef DRNTF_NooseTrapHediff;

        static DRNTF_HediffDefOf()
        {
            DefOfHelper.EnsureInitializedInCtor(typeof(HediffDefOf));
        }
    }

    public class NooseTrap : Building_Trap
    {
        protected override void SpringSub(Pawn p)
        {
            if (p == null)
            {
                return;
            }

            SoundDefOf.TrapSpring.PlayOneShot(new TargetInfo(base.Position, base.Map, false));
            // A pawn with body size 1.0 is caught and one with 1.2 is not, but the spring sound
            // above plays for every pawn.
            if (p.BodySize <= 1f && !p.def.race.IsMechanoid)
            {
                var noose = HediffMaker.MakeHediff(DRNTF_HediffDefOf.DRNTF_NooseTrapHediff, p);
                noose.Severity = 1;
                p.health.AddHediff(noose);
            }
        }
    }

    public static class ModState
    {
        public static HediffDef RJW_BabyState = null;
        public static bool DRNTF_RJWDetect = false;
        public static bool DRNTF_DoNotLoop = false;
        public static bool DRNTF_RJWPawnGen = false;
        public static bool KurinScenarioEnding = false;
    }
}
