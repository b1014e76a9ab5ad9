/*
 * Tests MainForm through reflection: each test writes city names into the GRYM_BASES file, builds
 * the form, fills its private text boxes and invokes its private click handler. It then checks the
 * message boxes the form raised and the lines written to the GRYM_LOG file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace With2Gis1.Tests
{
	// One class, so that the tests, which share GRYM_BASES and GRYM_LOG, never run in parallel.
	public class MainFormTests : IDisposable
	{
		const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
		readonly string bases = Path.GetTempFileName(), log = Path.GetTempFileName();

		/// <summary>
		/// xUnit builds a new instance for each test, so every test starts with its own pair of
		/// empty temp files.
		/// </summary>
		public MainFormTests()
		{
			Environment.SetEnvironmentVariable("GRYM_BASES", bases);
			Environment.SetEnvironmentVariable("GRYM_LOG", log);
		}

		public void Dispose()
		{
			File.Delete(bases);
			File.Delete(log);
		}

		static T Field<T>(MainForm form, string name)
		{
			// GetField returns null for an unknown name, so a renamed control fails here with
			// NullReferenceException.
			return (T)typeof(MainForm).GetField(name, Private).GetValue(form);
		}

		static void Show(MainForm form, string street, string house)
		{
			Field<TextBox>(form, "улица").Text = street;
			Field<TextBox>(form, "дом").Text = house;
			// Calls the handler directly with a null sender, so the form is never shown.
			typeof(MainForm).GetMethod("КнопкаПоказатьКлик", Private).Invoke(form, new object[] { null, EventArgs.Empty });
		}

		// Runs call while a timer reads and closes every message box that it shows.
		static List<string> Messages(Action call)
		{
			var texts = new List<string>();
			// Ticks fire only while a message loop runs, and a modal message box provides one; if
			// call shows no box, it returns before any tick and the list stays empty.
			using (var timer = new Timer { Interval = 100 })
			{
				timer.Tick += delegate
				{
					foreach (Form box in Application.OpenForms.Cast<Form>().ToList())
					{
						// Reads the private msgbox_text field, which treats every open form as a
						// message box.
						texts.Add((string)box.GetType().GetField("msgbox_text", Private).GetValue(box));
						box.Close();
					}
				};
				timer.Start();
				call();
			}
			return texts;
		}

		[Fact]
		public void StartListsTheBasesSortedAndSelectsTheFirst()
		{
			File.WriteAllLines(bases, new[] { "Новосибирск", "Москва" });
			var city = Field<ComboBox>(new MainForm(), "выборГорода");
			Assert.Equal(new[] { "Москва", "Новосибирск" }, city.Items.Cast<string>());
			Assert.Equal(0, city.SelectedIndex);
		}

		[Fact]
		public void ShowOpensTheChosenCityMaximizedAndFindsTheBuilding()
		{
			File.WriteAllLines(bases, new[] { "Новосибирск", "Москва", "Абакан" });
			var form = new MainForm();
			Field<ComboBox>(form, "выборГорода").SelectedItem = "Москва";
			Assert.Empty(Messages(() => Show(form, "Ленина\"", "5")));
			// The expected command lacks the street's trailing quote, and it names the selected
			// city rather than the first one in sorted order.
			Assert.Equal(new[] { "Activate Москва 3", "Execute Москва !find:map_building \"Ленина\" \"5\" !select:zoom" }, File.ReadAllLines(log));
		}

		[Fact]
		public void CloseEndsTheProgram()
		{
			File.WriteAllLines(bases, new[] { "Москва" });
			var form = new MainForm();
			int ticks = 0;
			using (var timer = new Timer { Interval = 500 })
			{
				// The first tick clicks "Закрыть"; a second one comes only if that left the form open.
				timer.Tick += delegate
				{
					if (ticks++ == 0) Field<Button>(form, "кнопкаЗакрыть").PerformClick();
					else form.Close();
				};
				timer.Start();
				// Run returns only when the form closes, so a count of 1 shows that the button
				// alone closed it.
				Application.Run(form);
			}
			Assert.Equal(1, ticks);
		}

		[Fact]
		public void ShowWantsAStreetAndAHouse()
		{
			File.WriteAllLines(bases, new[] { "Москва" });
			var form = new MainForm();
			Assert.Equal(new[] { "Введите название улицы!" }, Messages(() => Show(form, "", "5")));
			Assert.Equal(new[] { "Введите номер дома!" }, Messages(() => Show(form, "Ленина", "")));
			Assert.Empty(File.ReadAllLines(log));
		}

		[Fact]
		public void WithoutBasesStartAndShowReportTheMissingBase()
		{
			MainForm form = null;
			// The temp file exists but is empty, and the constructor itself shows this box.
			Assert.Equal(new[] { "Не найдены базы городов" }, Messages(() => form = new MainForm()));
			Assert.Empty(Field<ComboBox>(form, "выборГорода").Items);
			Assert.Equal(new[] { "Файл данных указанного города не найден." }, Messages(() => Show(form, "Ленина", "5")));
			Assert.Empty(File.ReadAllLines(log));
		}
	}
}
