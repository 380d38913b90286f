/*
 * Tests the coupler row's per-field validation, its change notices, copying and the
 * correct/incorrect state of its eight sets, plus the eight-slot sample collection. Fields are set
 * through their string properties, by name through reflection in the theories. Results are read
 * back through the string indexer, which yields null for a valid field and error text otherwise.
 * Notices records PropertyChanged names in arrival order, so tests that compare whole lists attach
 * it only at the point from which notices matter.
 */
using System;
using System.Collections.Generic;
using EspressivoMaster.Model;
using Xunit;

namespace EspressivoData.Tests
{
	public class CouplerTests
	{
		/// <summary>
		/// Every string field of the row; on a new row each must report no error.
		/// </summary>
		private static readonly string[] Fields =
		{
			"dgCoupleCtrl", "dgCoupleSrc", "dgCoupleDst", "dgCoupleCpy",
			"dgCoupleThres", "dgCoupleTrans", "dgCoupleVelocity", "dgComment"
		};

		private static void Set(DynamicCouplerDataGrid row, string field, string value)
		{
			// A name that matches no property makes GetProperty return null, and the call then
			// throws NullReferenceException.
			typeof(DynamicCouplerDataGrid).GetProperty(field).SetValue(row, value);
		}

		private static List<string> Notices(DynamicCouplerDataGrid row)
		{
			var names = new List<string>();
			// Only notices raised after this call are recorded.
			row.PropertyChanged += (s, e) => names.Add(e.PropertyName);
			return names;
		}

		[Fact]
		public void RowValidatesEachFieldAndClearsTheErrorWhenCorrected()
		{
			var row = new DynamicCouplerDataGrid();
			foreach (string field in Fields)
			{
				Assert.Null(row[field]);
			}
			Assert.False(row.HasErrors);

			var names = Notices(row);
			// "17" is above the source range of 1 to 16, and an empty string also fails. Each
			// assignment raises one notice with the field name, and the return to a valid value
			// adds "Error removed" after it, which gives four names.
			row.dgCoupleSrc = "17";
			Assert.Equal("dgCoupleSrc error", row["dgCoupleSrc"]);
			Assert.True(row.HasErrors);
			row.dgCoupleSrc = "";
			Assert.Equal("dgCoupleSrc error", row["dgCoupleSrc"]);

			row.dgCoupleSrc = "5";
			Assert.Null(row["dgCoupleSrc"]);
			Assert.False(row.HasErrors);
			Assert.Equal(new[] { "dgCoupleSrc", "dgCoupleSrc", "dgCoupleSrc", "Error removed" }, names);
		}

		/// <summary>
		/// Each row gives the lowest and highest accepted values and the nearest rejected ones. For
		/// example, source accepts 1 and 16 but not 0 or 17, and "x" checks that non-numeric text
		/// is rejected.
		/// </summary>
		[Theory]
		[InlineData("dgCoupleCtrl", "-127", "127", "-128", "128")]
		[InlineData("dgCoupleSrc", "1", "16", "0", "17")]
		[InlineData("dgCoupleDst", "0", "16", "-1", "17")]
		[InlineData("dgCoupleThres", "0", "127", "-1", "128")]
		[InlineData("dgCoupleTrans", "-127", "127", "-128", "128")]
		[InlineData("dgCoupleVelocity", "0", "128", "-1", "129")]
		public void NumberFieldsAcceptTheirOwnRange(string field, string low, string high, string below, string above)
		{
			var row = new DynamicCouplerDataGrid();
			foreach (string value in new[] { low, high })
			{
				Set(row, field, value);
				Assert.Null(row[field]);
			}
			foreach (string value in new[] { below, above, "x" })
			{
				Set(row, field, value);
				Assert.NotNull(row[field]);
			}
		}

		/// <summary>
		/// Copy mode accepts "s" but not "X" or null. The comment accepts 18 characters but not 19
		/// or null. Any rejected value must also set HasErrors.
		/// </summary>
		[Theory]
		[InlineData("dgCoupleCpy", "s", true)]
		[InlineData("dgCoupleCpy", "X", false)]
		[InlineData("dgCoupleCpy", null, false)]
		[InlineData("dgComment", "123456789012345678", true)]
		[InlineData("dgComment", "1234567890123456789", false)]
		[InlineData("dgComment", null, false)]
		public void CopyModeAndCommentRules(string field, string value, bool valid)
		{
			var row = new DynamicCouplerDataGrid();
			Set(row, field, value);
			Assert.Equal(valid, row[field] == null);
			Assert.Equal(!valid, row.HasErrors);
		}

		[Fact]
		public void CorrectIsAnnouncedOnlyWhileTheRowHasNoError()
		{
			var row = new DynamicCouplerDataGrid();
			var names = Notices(row);
			// Velocity 200 is above 128. While any field has an error, a valid field gets no
			// "Correct" notice. Once velocity is back in range, "dgCoupleDst Correct" appears.
			row.dgCoupleVelocity = "200";
			Assert.NotNull(row["dgCoupleVelocity"]);
			Assert.Null(row["dgCoupleDst"]);
			Assert.DoesNotContain("dgCoupleDst Correct", names);

			row.dgCoupleVelocity = "100";
			Assert.Null(row["dgCoupleVelocity"]);
			Assert.Null(row["dgCoupleDst"]);
			Assert.Contains("dgCoupleDst Correct", names);
		}

		[Fact]
		public void CopyHasTheSameValuesAndChangesOnItsOwn()
		{
			// The expected tuple also checks destination "2" and copy mode "C", which the
			// initializer leaves at the values the constructor gives.
			var row = new DynamicCouplerDataGrid { dgCoupleCtrl = "7", dgCoupleSrc = "3", dgComment = "lead", dgChecked = true };
			DynamicCouplerDataGrid copy = row.copy();
			var clone = (DynamicCouplerDataGrid)row.Clone();
			foreach (var other in new[] { copy, clone })
			{
				Assert.NotSame(row, other);
				Assert.Equal(("7", "3", "2", "C", "lead", true),
					(other.dgCoupleCtrl, other.dgCoupleSrc, other.dgCoupleDst, other.dgCoupleCpy, other.dgComment, other.dgChecked));
			}

			copy.dgCoupleSrc = "9";
			Assert.Equal("3", row.dgCoupleSrc);

			// The listener is attached after the copies are made. The errors and checkCorrect
			// calls on the copies must not reach the original's state or its listener, so only the
			// original's own call adds names.
			var names = Notices(row);
			foreach (var other in new[] { row.copy(), (DynamicCouplerDataGrid)row.Clone() })
			{
				other.dgCoupleSrc = "99";
				Assert.NotNull(other["dgCoupleSrc"]);
				other.checkCorrect(0, false);
			}
			Assert.False(row.HasErrors);
			row.checkCorrect(1, true);
			Assert.True(row.IsCouplingCorrect);
			Assert.Equal(new[] { "IsCouplingCorrect", "checkCorrect" }, names);
		}

		[Fact]
		public void CouplingIsCorrectOnlyWhileAllEightSetsAre()
		{
			// A new row is not correct until set 0 is marked. Marking 7 and 3 false and then only
			// 7 true leaves the row incorrect until 3 is restored. Sets are indexed 0 to 7, so 8
			// throws.
			var row = new DynamicCouplerDataGrid();
			Assert.False(row.IsCouplingCorrect);
			row.checkCorrect(0, true);
			Assert.True(row.IsCouplingCorrect);
			row.checkCorrect(7, false);
			row.checkCorrect(3, false);
			row.checkCorrect(7, true);
			Assert.False(row.IsCouplingCorrect);
			row.checkCorrect(3, true);
			Assert.True(row.IsCouplingCorrect);
			Assert.Throws<ArgumentOutOfRangeException>(() => row.checkCorrect(8, true));
		}

		[Fact]
		public void SampleCollectionHoldsEightValues()
		{
			// Indices 0 to 7 are writable, and index 8 throws IndexOutOfRangeException.
			var samples = new SampleCollection<int>();
			for (int i = 0; i < 8; i++)
			{
				samples[i] = i * 10;
			}
			Assert.Equal(70, samples[7]);
			Assert.Equal(30, samples[3]);
			Assert.Throws<IndexOutOfRangeException>(() => samples[8] = 1);
		}
	}
}
