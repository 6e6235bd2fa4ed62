// Stand-in for RimWorld and UnityEngine: what the mod calls, and the game's loading of mod folders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using System.Xml.Serialization;
using RimWorld;
using UnityEngine;
using Verse;

namespace UnityEngine
{
    /// <summary>
    /// Holds only r, g and b; Unity's Color also has an alpha channel a.
    /// </summary>
    public struct Color
    {
        public float r, g, b;
        public static Color white => new Color { r = 1, g = 1, b = 1 };
        public static Color black => new Color();
        public override string ToString() => $"{r} {g} {b}";
    }
}

namespace Verse
{
    public class StaticConstructorOnStartup : Attribute { }
    public class Def { public string defName; }
    public class ThingDef : Def { public string thingClass; public RaceProperties race; }
    public class RaceProperties { public float baseBodySize = 1; public bool IsMechanoid; }
    public class HediffDef : Def { }
    public class SoundDef : Def { }
    public struct IntVec3 { }
    public class Map { }
    public struct TargetInfo { public TargetInfo(IntVec3 cell, Map map, bool allowNullMap) { } }
    public class Hediff { public HediffDef def; public float Severity; }
    /// <summary>
    /// Appends every hediff as given, whereas RimWorld's AddHediff can merge it into an existing
    /// hediff of the same def.
    /// </summary>
    public class Pawn_HealthTracker : List<Hediff> { public void AddHediff(Hediff hediff) => Add(hediff); }
    public class Thing { public ThingDef def; public IntVec3 Position; public Map Map; }
    public class ThingWithComps : Thing { public Color DrawColor; public void SetColor(Color newColor) => DrawColor = newColor; }

    public class Pawn : ThingWithComps
    {
        public Pawn_ApparelTracker apparel = new Pawn_ApparelTracker();
        public Pawn_HealthTracker health = new Pawn_HealthTracker();
        public float BodySize => def.race.baseBodySize;
    }

    public static class DefDatabase<T> where T : Def
    {
        public static IEnumerable<T> AllDefs => LoadedModManager.Defs.OfType<T>();
        public static T GetNamedSilentFail(string defName) => AllDefs.FirstOrDefault(d => d.defName == defName);
    }

    public static class Log
    {
        public static void Error(string text) => Console.WriteLine("Error: " + text);
        public static void TryOpenLogWindow() => Console.WriteLine("Log window opened");
    }

    /// <summary>
    /// Ignores the pawn argument; RimWorld's MakeHediff links the new hediff to that pawn.
    /// </summary>
    public static class HediffMaker { public static Hediff MakeHediff(HediffDef def, Pawn pawn) => new Hediff { def = def }; }
    /// <summary>
    /// Returns the product unchanged, unlike RimWorld, which sets things such as quality on it.
    /// </summary>
    public static class GenRecipe { public static Thing PostProcessProduct(Thing product) => product; }

    public static class ThingMaker
    {
        public static Thing MakeThing(ThingDef def)
        {
            var thing = (Thing)Activator.CreateInstance(LoadedModManager.TypeNamed(def.thingClass));
            thing.def = def;
            return thing;
        }
    }

    public static class LoadedModManager
    {
        public static List<Def> Defs = new List<Def>();
        static List<Assembly> assemblies = new List<Assembly> { typeof(Def).Assembly };

        static IEnumerable<Type> Types => assemblies.SelectMany(a => a.GetTypes());
        public static Type TypeNamed(string name) => Types.First(t => t.FullName == name || t.Name == name);

        static IEnumerable<string> Files(string mod, string folder, string pattern) => Directory.GetDirectories(mod, folder)
            .SelectMany(d => Directory.GetFiles(d, pattern, SearchOption.AllDirectories));

        public static void LoadAllActiveMods(string[] modFolders)
        {
            foreach (var mod in modFolders)
            {
                assemblies.AddRange(Files(mod, "Assemblies", "*.dll").Select(Assembly.LoadFrom));
                foreach (var e in Files(mod, "Defs", "*.xml").SelectMany(f => XDocument.Load(f).Root.Elements()))
                    Defs.Add((Def)new XmlSerializer(TypeNamed((string)e.Attribute("Class") ?? e.Name.LocalName),
                        new XmlRootAttribute(e.Name.LocalName)).Deserialize(e.CreateReader()));
            }
            foreach (var f in Types.Where(t => t.IsDefined(typeof(DefOf))).SelectMany(t => t.GetFields()))
                f.SetValue(null, Defs.FirstOrDefault(d => d.defName == f.Name));
            foreach (var t in Types.Where(t => t.IsDefined(typeof(StaticConstructorOnStartup))))
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
        }
    }
}

namespace Verse.Sound
{
    public static class SoundStarter
    {
        /// <summary>
        /// Only prints the def name; nothing is played.
        /// </summary>
        public static void PlayOneShot(this SoundDef soundDef, TargetInfo info) => Console.WriteLine("Sound " + soundDef.defName);
    }
}

namespace RimWorld
{
    public class DefOf : Attribute { }
    public static class DefOfHelper { public static void EnsureInitializedInCtor(Type defOf) { } }
    public static class HediffDefOf { }
    public static class SoundDefOf { public static SoundDef TrapSpring = new SoundDef { defName = "TrapSpring" }; }
    public class Apparel : ThingWithComps { }
    public class Pawn_ApparelTracker { public List<Apparel> WornApparel = new List<Apparel>(); }
    public class UI_BackgroundMain { public void BackgroundOnGUI() { } }

    public static class PawnApparelGenerator
    {
        /// <summary>
        /// Dresses the pawn in one blue item of every apparel def, with no budget or selection as
        /// in RimWorld.
        /// </summary>
        public static void GenerateStartingApparelFor(Pawn pawn)
        {
            foreach (var apparel in DefDatabase<ThingDef>.AllDefs.Select(ThingMaker.MakeThing).OfType<Apparel>())
            {
                apparel.SetColor(new Color { b = 1 });
                pawn.apparel.WornApparel.Add(apparel);
            }
        }
    }

    public abstract class Building_Trap : ThingWithComps
    {
        public void Spring(Pawn p) => SpringSub(p);
        protected abstract void SpringSub(Pawn p);
    }
}
