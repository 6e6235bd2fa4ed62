// Example: plays the game's part for the mod folders named on its command line.
using System;
using System.Linq;
using RimWorld;
using UnityEngine;
using Verse;

// Loads the named mods, prints apparel colors around crafting, then each pawn's worn apparel and
// hediffs after traps spring.
LoadedModManager.LoadAllActiveMods(args);
for (int frame = 0; frame < 3; frame++)
    new UI_BackgroundMain().BackgroundOnGUI();
var things = DefDatabase<ThingDef>.AllDefs.Select(ThingMaker.MakeThing).ToList();
foreach (var apparel in things.OfType<Apparel>())
{
    Console.WriteLine($"{apparel.def.defName} made {apparel.DrawColor}");
    apparel.SetColor(new Color { g = 1 });
    GenRecipe.PostProcessProduct(apparel);
    Console.WriteLine($"{apparel.def.defName} crafted {apparel.DrawColor}");
}
foreach (var pawn in things.OfType<Pawn>())
{
    PawnApparelGenerator.GenerateStartingApparelFor(pawn);
    foreach (var trap in things.OfType<Building_Trap>())
        trap.Spring(pawn);
    foreach (var apparel in pawn.apparel.WornApparel)
        Console.WriteLine($"{pawn.def.defName} wears {apparel.def.defName} {apparel.DrawColor}");
    foreach (var hediff in pawn.health)
        Console.WriteLine($"{pawn.def.defName} has {hediff.def.defName} {hediff.Severity}");
}
