/*
 * Supplies extension methods used across the engine: SpriteBatch helpers for shadowed text, filled
 * rectangles, solid borders and dashed boxes; Rectangle and Vector2 arithmetic; list searches
 * built on plain index loops; per-type rounding and inclusive range checks; number-to-words; text
 * measuring; and bulk content loading. Text drawing and measuring read the shared
 * Sys.Fonts["Font"], and every rectangle drawing goes through DrawRectangle, which stretches one
 * tile of Map.TileSheet, so both must be loaded before these draw calls run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Reflector_Engine
{
   public static class Extensions
	{
		#region Graphics

		#region SpriteBatch

		/// <summary>
		/// Forwards to the full SpriteBatch.Draw with no rotation, a zero origin and no flipping,
		/// so only position, tint and layer depth vary.
		/// </summary>
		public static void Draw(this SpriteBatch spriteBatch, Texture2D texture, Rectangle position, Color color, float layerDepth)
		{
			spriteBatch.Draw(texture, position, null, color, 0, Vector2.Zero, SpriteEffects.None, layerDepth);
		}

		public static void Draw(this SpriteBatch spriteBatch, Texture2D texture, Rectangle position, Rectangle source, Color color, float layerDepth)
		{
			spriteBatch.Draw(texture, position, source, color, 0, Vector2.Zero, SpriteEffects.None, layerDepth);
		}


		/// <summary>
		/// The shadow is drawn 3 pixels right and down at depth -0.95, the text at -1, and the
		/// shadow is skipped while Map.EditorMode is set.
		/// </summary>
		public static void DrawText(this SpriteBatch spriteBatch, SpriteFont font, string text, Vector2 position, Color color, Color shadow)
		{
			spriteBatch.DrawString(font, text, position, color, 0, Vector2.Zero, 1, SpriteEffects.None, -1f);
			if (!Map.EditorMode)
				spriteBatch.DrawString(font, text, new Vector2(position.X + 3, position.Y + 3), shadow, 0, Vector2.Zero, 1, SpriteEffects.None, -.95f);
		}

		public static void DrawText(this SpriteBatch spriteBatch, SpriteFont font, string text, Vector2 position, Color color)
		{
			spriteBatch.DrawText(font, text, position, color, Color.Black);
		}

		public static void DrawText(this SpriteBatch spriteBatch, string text, Vector2 position, Color color)
		{
			spriteBatch.DrawText(Sys.Fonts["Font"], text, position, color);
		}

		public static void DrawText(this SpriteBatch spriteBatch, string text, Point position, Color color)
		{
			spriteBatch.DrawText(text, new Vector2(position.X, position.Y), color);
		}
		#endregion

		#region Custom Draws

		public static void DrawRectangle(this SpriteBatch spriteBatch, Rectangle rectangle, Color color)
		{
			// Stretches tile 1's source rectangle from Map.TileSheet over the target rectangle and
			// tints it with color.
			spriteBatch.Draw(Map.TileSheet, rectangle, Map.TileSourceRectangle(1), color);
		}

		public static void DrawRectangle(this SpriteBatch spriteBatch, Rectangle rectangle, Color color, float depth)
		{
			spriteBatch.Draw(Map.TileSheet, rectangle, Map.TileSourceRectangle(1), color, depth);
		}

		public static void DrawBox(this SpriteBatch spriteBatch, Rectangle rect, Color borderColor)
		{
			// Draws four Sys.Thick-wide strips inside the edges at depth -0.05; the side strips
			// span the full height, so the corners are drawn twice.
			spriteBatch.DrawRectangle(new Rectangle(rect.Left, rect.Top, rect.Width, Sys.Thick), borderColor, -0.05f);
			spriteBatch.DrawRectangle(new Rectangle(rect.Left, rect.Bottom - Sys.Thick, rect.Width, Sys.Thick), borderColor, -0.05f);
			spriteBatch.DrawRectangle(new Rectangle(rect.Left, rect.Top, Sys.Thick, rect.Height), borderColor, -0.05f);
			spriteBatch.DrawRectangle(new Rectangle(rect.Right - Sys.Thick, rect.Top, Sys.Thick, rect.Height), borderColor, -0.05f);
		}

		public static void DrawBox(this SpriteBatch spriteBatch, int x, int y, int width, int height, Color borderColor)
		{
			spriteBatch.DrawBox(new Rectangle(x, y, width, height), borderColor);
		}
	
		public static void DrawDashedBox(this SpriteBatch spriteBatch, int x, int y, int width, int height, int dashes, int thickness, bool grid, Color color)
		{
			// Dash counts follow the aspect ratio by integer division: the longer side gets
			// dashes, the shorter gets dashes divided by the side ratio. Width 200, height 100 and
			// 8 dashes give x1 8 and y1 4; a 150 by 100 box truncates the ratio to 1, so both
			// sides get 8.
			int x1 = width > height ? dashes : dashes / (height / width);
			int y1 = width > height ? dashes / (width / height) : dashes;

			// Each dash fills half its slot and starts a quarter slot in. For the 200-wide example
			// the slot is 25, so dashes are 12 long at offsets 6, 31, 56 and so on.
			for (int i = 0; i < x1; i++)
				spriteBatch.DrawRectangle(new Rectangle(x + i * (width / x1) + width / (x1 * 4), y, width / (x1 * 2), thickness), color);
			for (int i = 0; i < y1; i++)
				spriteBatch.DrawRectangle(new Rectangle(x, y + i * (height / y1) + height / (y1 * 4), thickness, height / (y1 * 2)), color);

			// With grid set, only the top and left edges are drawn; otherwise the bottom and right
			// edges follow, inset by thickness so they stay inside the box.
			if (!grid)
			{
				for (int i = 0; i < x1; i++)
					spriteBatch.DrawRectangle(new Rectangle(x + i * (width / x1) + width / (x1 * 4), y + height - thickness, width / (x1 * 2), thickness), color);
				for (int i = 0; i < y1; i++)
					spriteBatch.DrawRectangle(new Rectangle(x + width - thickness, y + i * (height / y1) + height / (y1 * 4), thickness, height / (y1 * 2)), color);
			}
		}

		public static void DrawDashedBox(this SpriteBatch spriteBatch, Rectangle rectangle, int dashes, int thickness, bool grid, Color color)
		{
			spriteBatch.DrawDashedBox(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, dashes, thickness, grid, color);
		}

		#endregion
		#endregion

		#region Rectangle

		public static Vector2 ToVector(this Rectangle rectangle)
		{
			return new Vector2(rectangle.X, rectangle.Y);
		}

		/// <summary>
		/// Rectangle is a struct, so the caller's value is untouched and a shifted copy is
		/// returned; the vector's parts are truncated toward zero, so 2.9 moves by 2 and -2.9 by
		/// -2.
		/// </summary>
		public static Rectangle AddVector(this Rectangle rectangle, Vector2 vector)
		{
			rectangle.X += (int)vector.X;
			rectangle.Y += (int)vector.Y;
			return rectangle;
		}

		public static Rectangle Adjust(this Rectangle rectangle, Point point)
		{
			rectangle.X += point.X;
			rectangle.Y += point.Y;
			return rectangle;
		}

		public static Rectangle Adjust(this Rectangle rectangle, int x, int y)
		{
			return rectangle.Adjust(new Point(x, y));
		}

		/// <summary>
		/// Grows each side by one until it is a multiple of its factor, so width 10 with factor 4
		/// becomes 12. A factor of 0 leaves that side as it is, and the position never moves.
		/// </summary>
		public static Rectangle ClampSize(this Rectangle rectangle, Point factor)
		{
			while (factor.X != 0 && rectangle.Width % factor.X != 0)
				rectangle.Width++;
			while (factor.Y != 0 && rectangle.Height % factor.Y != 0)
				rectangle.Height++;
			return rectangle;
		}

		/// <summary>
		/// Moves the top-left corner by remove while shrinking by the same amount, keeping the
		/// right and bottom edges fixed: (0, 0, 10, 10) with (2, 3) becomes (2, 3, 8, 7).
		/// </summary>
		public static Rectangle Remove(this Rectangle rectangle, Point remove)
		{
			rectangle.X += remove.X;
			rectangle.Y += remove.Y;
			rectangle.Width -= remove.X;
			rectangle.Height -= remove.Y;
			return rectangle;
		}

		public static Vector2 Shake(this Vector2 vector, int min, int max)
		{
			Random rand = Random.Shared;
			// Adds one offset in [min, max] and a second in [-max-1, -min-1] on each axis, so the
			// net shift lies in [min-max-1, max-min-1]; with min 1 and max 3, that is -3 to 1.
			vector += new Vector2(rand.Next(min, max + 1), rand.Next(min, max + 1));
			vector += new Vector2(rand.Next(-max - 1, -min), rand.Next(-max - 1, -min));
			return vector;
		}

		public static Point Center(this Texture2D texture)
		{
			return new Point((texture.Width / 2), (texture.Height / 2));
		}

		#endregion

		#region Random
		public static int Next(this Random random, int min, int max)
		{
			// When min is not below max, it becomes max - 1, so (5, 5) and (9, 5) both return 4.
			if (!(min < max)) min = max - 1;
			return random.Next(min, max);
		}
		#endregion

		#region Lists
		#region ICollection
		public static void Add<T>(this ICollection<T> list, params T[] items)
		{
			items.ForEach(Item => list.Add(Item));
		}

		public static void Add<T>(this ICollection<T> list, ICollection<T> items)
		{
			// Copying items to an array first means the loop walks a snapshot, so the same
			// collection can be passed as both arguments.
			list.Add(items.ToArray());
		}

		public static void Add<T>(this ICollection<T> list, T item, int amount)
		{
			// Adds the same item amount times; zero or a negative amount adds nothing.
			for (int i = 0; i < amount; i++)
				list.Add(item);
		}
		#endregion
		#region ICollection Array
		public static void Add<T>(this ICollection<T[]> list, params T[] items)
		{
			// Because the elements are arrays, the collection's own Add takes the whole params
			// array as one element: Add(1, 2, 3) appends a single three-item array.
			list.Add(items);
		}
		#endregion
		#region IList
		/// <summary> Removes given nodes from itself </summary>
		public static void RemoveAll<T>(this IList<T> list, Predicate<T> match)
		{
			// Walks backward so each RemoveAt shifts only items already checked.
			for (int i = list.Count - 1; i >= 0; i--)
				if (match.Invoke(list[i])) list.RemoveAt(i);
		}

		#region Find
		/// <summary> Returns first item in results of a given predicate </summary>
		public static T Find<T>(this IList<T> list, Predicate<T> match)
		{
			// Returns default(T) when nothing matches, which cannot be told apart from a matching
			// item equal to default.
			foreach (T item in list)
				if (match(item)) return item;
			return default(T);
		}

		/// <summary> [FAST] Finds the index of a given predicate </summary>
		public static int FindIndex<T>(this IList<T> list, Predicate<T> match)
		{
			return list.FindIndex(0, list.Count, match);
		}

		/// <summary> [FAST] Finds the index of a given predicate </summary>
		public static int FindIndex<T>(this IList<T> list, int startIndex, Predicate<T> match)
		{
			return list.FindIndex(startIndex, list.Count - startIndex, match);
		}

		/// <summary> [FAST] Finds the index of a given predicate </summary>
		public static int FindIndex<T>(this IList<T> list, int startIndex, int count, Predicate<T> match)
		{
			// Checks indexes startIndex through startIndex + count - 1 and returns -1 when none
			// match.
			int endIndex = startIndex + count;
			for (int i = startIndex; i < endIndex; i++)
				if (match(list[i])) return i;
			return -1;
		}

		/// <summary> [FAST] Finds the last index of a given predicate </summary>
		public static int FindLastIndex<T>(this IList<T> list, Predicate<T> match)
		{
			// Starts at the last index with a count of every item, so the search runs down to
			// index 0; an empty list gives startIndex -1 and returns -1 at once.
			return list.FindLastIndex(list.Count - 1, list.Count, match);
		}

		/// <summary> [FAST] Finds the last index of a given predicate </summary>
		public static int FindLastIndex<T>(this IList<T> list, int startIndex, Predicate<T> match)
		{
			return list.FindLastIndex(startIndex, startIndex + 1, match);
		}

		/// <summary> [FAST] Finds the last index of a given predicate </summary>
		public static int FindLastIndex<T>(this IList<T> list, int startIndex, int count, Predicate<T> match)
		{
			// Counts downward: startIndex 5 with count 3 checks 5, 4 and 3.
			int endIndex = startIndex - count;
			for (int i = startIndex; i > endIndex; i--)
				if (match(list[i])) return i;
			return -1;
		}

		/// <summary> Finds the index of results of a given predicate </summary>
		public static List<int> FindIndexes<T>(this IList<T> list, Predicate<T> match)
		{
			return list.FindIndexes(0, list.Count, match);
		}

		/// <summary> Finds the index of results of a given predicate </summary>
		public static List<int> FindIndexes<T>(this IList<T> list, int startIndex, Predicate<T> match)
		{
			return list.FindIndexes(startIndex, list.Count - startIndex, match);
		}

		/// <summary> Finds the index of results of a given predicate </summary>
		public static List<int> FindIndexes<T>(this IList<T> list, int startIndex, int count, Predicate<T> match)
		{
			// Collects every matching index in ascending order; an empty result means no match.
			int endIndex = startIndex + count;
			List<int> indexes = new List<int>();
			for (int i = startIndex; i < endIndex; i++)
				if (match(list[i])) indexes.Add(i);
			return indexes;
		}
		#endregion

		public static T Find<T>(this IList<T> list, object obj)
		{
			// Matches by calling Equals on each item with obj, so the item type's own equality
			// decides.
			return list.Find(Item => Item.Equals(obj));
		}

		#region FindAll
		/// <summary> Returns results of a given predicate </summary>
		public static List<T> FindAll<T>(this IList<T> list, Predicate<T> match)
		{
			List<T> result = new List<T>();
			list.Where(Item => match(Item)).ForEach(Item => result.Add(Item));
			return result;
		}
		#endregion

		public static bool Exists<T>(this IList<T> list, Predicate<T> match)
		{
			return list.FindIndex(match) != -1;
		}

		public static List<int> Indexes<T>(this IList<T> list)
		{
			return Enumerable.Range(0, list.Count).ToList();
		}
		#endregion
		#endregion

		#region Enumerable
		///<summary> Foreachs a given action </summary>
		public static void ForEach<T>(this IEnumerable<T> list, Action<T> action)
		{
			// Runs action on each item in enumeration order, so a LINQ query passed in is
			// evaluated here.
			foreach (T item in list)
				action(item);
		}
		#endregion

		#region Number
		#region byte
		/// <summary>
		/// The arithmetic runs in int, so 255 with multiple 4 computes 256, and the byte cast wraps
		/// it to 0 in an unchecked context.
		/// </summary>
		public static byte MakeMultipleOf(this byte number, byte multiple)
		{
			// Rounds up to the next multiple: 9 with multiple 4 gives 12, and 8 stays 8. A multiple
			// of 0 returns the number unchanged.
			return (multiple != 0) ? (byte)(number + (multiple - number % multiple) % multiple) : number;
		}

		/// <summary>
		/// Inclusive at both ends, and it expects rangeOne &lt;= rangeTwo: 5 with 1 and 5 is true,
		/// while reversed bounds 5 and 1 are false for every number.
		/// </summary>
		public static bool Between(this byte number, byte rangeOne, byte rangeTwo)
		{
			return (number >= rangeOne && number <= rangeTwo) ? true : false;
		}
		#endregion
		#region sbyte
		public static sbyte MakeMultipleOf(this sbyte number, sbyte multiple)
		{
			// A negative multiple rounds down instead: 7 with -4 gives 4, and -7 with -4 gives -8.
			return (multiple != 0) ? (sbyte)(number + (multiple - number % multiple) % multiple) : number;
		}

		public static bool Between(this sbyte number, sbyte rangeOne, sbyte rangeTwo)
		{
			return (number >= rangeOne && number <= rangeTwo) ? true : false;
		}
		#endregion
		#region short
		public static short MakeMultipleOf(this short number, short multiple)
		{
			return (multiple != 0) ? (short)(number + (multiple - number % multiple) % multiple) : number;
		}

		public static bool Between(this short number, short rangeOne, short rangeTwo)
		{
			return (number >= rangeOne && number <= rangeTwo) ? true : false;
		}
		#endregion
		#region ushort
		public static ushort MakeMultipleOf(this ushort number, ushort multiple)
		{
			return (multiple != 0) ? (ushort)(number + (multiple - number % multiple) % multiple) : number;
		}

		public static bool Between(this ushort number, ushort rangeOne, ushort rangeTwo)
		{
			return (number >= rangeOne && number <= rangeTwo) ? true : false;
		}
		#endregion
		#region int
		/// <summary>
		/// Negative numbers still round toward positive infinity: -7 % 4 is -3, then (4 + 3) % 4 is
		/// 3, so -7 with multiple 4 gives -4.
		/// </summary>
		public static int MakeMultipleOf(this int number, int multiple)
		{
			return (multiple != 0) ? number + (multiple - number % multiple) % multiple : number;
		}

		public static bool Between(this int number, int rangeOne, int rangeTwo)
		{
			return (number >= rangeOne && number <= rangeTwo) ? true : false;
		}
		#endregion
		#region uint
		public static uint MakeMultipleOf(this uint number, uint multiple)
		{
			return (multiple != 0) ? number + (multiple - number % multiple) % multiple : number;
		}

		public static bool Between(this uint number, uint rangeOne, uint rangeTwo)
		{
			return (number >= rangeOne && number <= rangeTwo) ? true : false;
		}
		#endregion
		#region long
		public static long MakeMultipleOf(this long number, long multiple)
		{
			return (multiple != 0) ? number + (multiple - number % multiple) % multiple : number;
		}

		public static bool Between(this long number, long rangeOne, long rangeTwo)
		{
			return (number >= rangeOne && number <= rangeTwo) ? true : false;
		}
		#endregion
		#region ulong
		public static ulong MakeMultipleOf(this ulong number, ulong multiple)
		{
			return (multiple != 0) ? number + (multiple - number % multiple) % multiple : number;
		}

		public static bool Between(this ulong number, ulong rangeOne, ulong rangeTwo)
		{
			return (number >= rangeOne && number <= rangeTwo) ? true : false;
		}
		#endregion
		#region float
		public static float MakeMultipleOf(this float number, float multiple)
		{
			// Here % keeps the fraction, so 2.5 with multiple 1 gives 3.
			return (multiple != 0) ? number + (multiple - number % multiple) % multiple : number;
		}

		public static bool Between(this float number, float rangeOne, float rangeTwo)
		{
			return (number >= rangeOne && number <= rangeTwo) ? true : false;
		}
		#endregion
		#region double
		public static double MakeMultipleOf(this double number, double multiple)
		{
			return (multiple != 0) ? number + (multiple - number % multiple) % multiple : number;
		}

		public static bool Between(this double number, double rangeOne, double rangeTwo)
		{
			return (number >= rangeOne && number <= rangeTwo) ? true : false;
		}
		#endregion
		#region decimal
		public static decimal MakeMultipleOf(this decimal number, decimal multiple)
		{
			return (multiple != 0) ? number + (multiple - number % multiple) % multiple : number;
		}

		public static bool Between(this decimal number, decimal rangeOne, decimal rangeTwo)
		{
			return (number >= rangeOne && number <= rangeTwo) ? true : false;
		}
		#endregion
		#endregion

		#region String
		public static string ToWord(this int number)
		{
			// Zero and the negative prefix are capitalised while the other words are lower case,
			// so -5 gives "Negative five"; int.MinValue makes Math.Abs throw OverflowException.
			if (number == 0)
				return "Zero";

			if (number < 0)
				return "Negative " + Math.Abs(number).ToWord();

			string words = "";

			// Each scale peels off its part and names it recursively: 1234567 gives "one million
			// two hundred and thirty-four thousand five hundred and sixty-seven".
			if ((number / 1000000) > 0)
			{
				words += ((number / 1000000).ToWord()) + " million ";
				number %= 1000000;
			}
			if ((number / 1000) > 0)
			{
				words += ((number / 1000).ToWord()) + " thousand ";
				number %= 1000;
			}
			if ((number / 100) > 0)
			{
				words += ((number / 100).ToWord()) + " hundred ";
				number %= 100;
			}
			if (number > 0)
			{
				// "and" goes only before the last two digits, and only when a larger part came
				// first, so 105 gives "one hundred and five" but 5 gives "five".
				if (words != "")
					words += "and ";

				string[] unitsMap = new[] { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "ten", "eleven", "twelve", "thirteen", "fourteen", "fifteen", "sixteen", "seventeen", "eighteen", "nineteen" };
				string[] tensMap = new[] { "zero", "ten", "twenty", "thirty", "forty", "fifty", "sixty", "seventy", "eighty", "ninety" };

				if (number < 20)
					words += unitsMap[number];
				else
				{
					words += tensMap[number / 10];
					if ((number % 10) > 0)
						words = words + "-" + unitsMap[number % 10];
				}
			}

			// Removes the trailing space left after "million", "thousand" or "hundred" when
			// nothing follows, as in 1000 giving "one thousand".
			return words.TrimEnd(new char[] { ' ' });
		}

		public static bool WidthExceeds(this string text, int width)
		{
			return text.Width() > width;
		}

		public static int Width(this string text, double scale)
		{
			// Scales the measured size and truncates toward zero, so 10.9 pixels counts as 10.
			return (int)(Sys.Fonts["Font"].MeasureString(text).X * scale);
		}

		public static int Height(this string text, double scale)
		{
			return (int)(Sys.Fonts["Font"].MeasureString(text).Y * scale);
		}

		public static int Width(this string text)
		{
			return text.Width(1);
		}

		public static int Height(this string text)
		{
			return text.Height(1);
		}

		public static string Percentage(this double number)
		{
			// Multiplies by 100 and formats with the current culture, so 0.125 gives "12.5%" where
			// the decimal mark is a period.
			return (number * 100f).ToString() + "%";
		}
		#endregion

		#region Content

		/// <summary> Loads all files in a specific content folder </summary>
		/// <typeparam name="T"> The content type you're loading (Texture2D, SpriteFont, ect) </typeparam>
		/// <param name="content"> The initialized ContentManager yadda yadda </param>
		/// <param name="folder"> The folder you're loading. "Content\\[yourvalue]" </param>
		/// <returns>A <see cref="Dictionary{TKey, TValue}"/> containing the string (key) and T (value)</returns>
		public static Dictionary<string, T> LoadContent<T>(this ContentManager Content, string folder)
		{
			// Looks in the folder under Content.RootDirectory and throws
			// DirectoryNotFoundException if it is missing; only files directly inside it are read,
			// not subfolders.
			DirectoryInfo directory = new DirectoryInfo(Content.RootDirectory + "/" + folder);

			if (!directory.Exists)
				throw new DirectoryNotFoundException();

			Dictionary<string, T> stuff = new Dictionary<string, T>();

			foreach (FileInfo file in directory.GetFiles("*.*"))
			{
				// Keys are file names without extension, and Load receives the same
				// folder-relative name; if two files share a name with different extensions, only
				// the first one listed is loaded.
				string name = Path.GetFileNameWithoutExtension(file.Name);
				if (!stuff.ContainsKey(name))
					stuff.Add(name, Content.Load<T>(folder + "/" + name));
			}

			return stuff;
		}
		#endregion
	}
}
