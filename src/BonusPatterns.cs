/*
 * Defines five static grids whose strings are rows of three characters, plus ten per-level sets of
 * them. CthulhuBonus.InitBonus picks one set by LevelData.levelID and stores it in
 * Bonus.PATTERN_SELECTED.
 */
using UnityEngine;

public class BonusPatterns {
			/// <summary>
			/// Every row in every pattern is exactly three characters wide; the patterns differ
			/// only in row count, from 9 rows in Pattern_3 to 19 in Pattern_2.
			/// </summary>
			public static string[] Pattern_1={"###","###","+++"," + "," + "," ? "," + "," + ","+++","###","###","   ","   "};
			public static string[] Pattern_2={"  +"," + ","+  "," + ","  +"," + ","+  "," + ","  +","  +"," + ","+  "," + ","  +","  +"," + ","+  "," + ","  +"};
			public static string[] Pattern_3={"+ +","+++","+++"," + "," ? "," + ","+++","+++","+ +"};
			public static string[] Pattern_4={"+++","+++","+++"," # "," ? "," # ","+++","+++","+++","   ","   "};
			public static string[] Pattern_5={"+++","+++"," # "," # ","+++","+?+","+++"," # "," # ","+++","+++","   ","   "};
			
			/// <summary>
			/// All ten sets reference the same five arrays in the same order, so editing one
			/// Pattern array changes every level at once.
			/// </summary>
			public static string[][] Level1 = {Pattern_1, Pattern_2, Pattern_3, Pattern_4, Pattern_5};
			public static string[][] Level2 = {Pattern_1, Pattern_2, Pattern_3, Pattern_4, Pattern_5};
			public static string[][] Level3 = {Pattern_1, Pattern_2, Pattern_3, Pattern_4, Pattern_5};
			public static string[][] Level4 = {Pattern_1, Pattern_2, Pattern_3, Pattern_4, Pattern_5};
			public static string[][] Level5 = {Pattern_1, Pattern_2, Pattern_3, Pattern_4, Pattern_5};
			public static string[][] Level6 = {Pattern_1, Pattern_2, Pattern_3, Pattern_4, Pattern_5};
			public static string[][] Level7 = {Pattern_1, Pattern_2, Pattern_3, Pattern_4, Pattern_5};
			public static string[][] Level8 = {Pattern_1, Pattern_2, Pattern_3, Pattern_4, Pattern_5};
			public static string[][] Level9 = {Pattern_1, Pattern_2, Pattern_3, Pattern_4, Pattern_5};
			public static string[][] Level10 = {Pattern_1, Pattern_2, Pattern_3, Pattern_4, Pattern_5};
			
}
