/*
 * Auto-numbered SQLite row holding a name, notes and a done flag, with all members kept from
 * linking.
 */
using EvneTec.Models;
using SQLite;
using Xamarin.Forms.Internals;

namespace EvneTec
{
	[Xamarin.Forms.Internals.Preserve(AllMembers = true)]
	public class TodoItem
	{
		[PrimaryKey, AutoIncrement]
		public int ID { get; set; }

		public string Name { get; set; }

		public string Notes { get; set; }

		public bool Done { get; set; }
	}

}
