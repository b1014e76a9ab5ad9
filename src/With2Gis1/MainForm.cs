/*
 * A dialog that lists the installed city bases from the external COM viewer and asks for a street
 * and house number. It then opens the chosen base in a maximized viewer and runs a find-and-zoom
 * command on it. The constructor creates a COM instance only to fill the list, while each click of
 * the show button creates a fresh one and releases the four references it holds in a finally
 * block.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using GrymCore;
namespace With2Gis1
{
	public class MainForm : Form
	{
		const int SW_SHOWMAXIMIZED = 3;
		ComboBox выборГорода;
    	Label label1;
    	Button кнопкаПоказать;
    	Button кнопкаЗакрыть;
    	Label label2;
    	TextBox улица;
    	Label label3;
    	TextBox дом;
    
    	void КнопкаЗакрытьКлик(object sender, EventArgs e)
    	{
			Application.Exit();
    	}
    
		public MainForm()
		{
			// The InitializeComponent() call is required for Windows Forms designer support.
					InitializeComponent();
					
					// Creating the object from its CLSID throws if the class is not registered, so
					// the form cannot be constructed without the viewer installed.
					IGrym gr = (GrymCore.Grym)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("1FE40EA0-BCD0-4235-B5F1-72123E3BA724")));
					
					IBaseIterator baseBranchIter = gr.BaseCollection.GetBaseIterator();
					
					IBaseReference baseBranchRef = baseBranchIter.GetNext();
					
					// GetNext returns null after the last base, ending the loop; the combo box is
					// Sorted, so names appear alphabetically rather than in iterator order.
					while (baseBranchRef != null) {    

						выборГорода.Items.Add(baseBranchRef.Name);
						baseBranchRef = baseBranchIter.GetNext();
					}
					// Preselecting the first item lets a search run without the user choosing a
					// city.
					if (выборГорода.Items.Count > 0){
						выборГорода.SelectedIndex = 0;
					}
					else MessageBox.Show(
						"Не найдены базы городов",
						"Проблемы с 2ГИС",
						MessageBoxButtons.OK,
						MessageBoxIcon.Asterisk);
		}
		
		void КнопкаПоказатьКлик(object sender, EventArgs e)
		{
			// Only empty text is rejected, so whitespace-only input still reaches the command.
			if (улица.Text == string.Empty)
			{
				MessageBox.Show(
							"Введите название улицы!",
							"User application",
							MessageBoxButtons.OK,
							MessageBoxIcon.Hand);
			}
			else if (дом.Text == string.Empty)
				{
					MessageBox.Show(
								"Введите номер дома!",
								"User application",
								MessageBoxButtons.OK,
								MessageBoxIcon.Hand);
				}
			else ЗапускПриложенияGrym();
			
		}
		
		void ЗапускПриложенияGrym()
		{
			IGrym gr = null;
			IBaseReference baseBranchRef= null;
			IBaseViewThread baseView = null;
			ICommandLine cmdPlace = null;

			try
			{
				gr = (GrymCore.Grym)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("1FE40EA0-BCD0-4235-B5F1-72123E3BA724")));

				// With no selection, FindBase is skipped and the null check below shows the
				// not-found message.
				baseBranchRef = выборГорода.SelectedItem == null ? null : gr.BaseCollection.FindBase(выборГорода.SelectedItem.ToString());
				if (baseBranchRef == null)
				{				
					MessageBox.Show(
						"Файл данных указанного города не найден.",
						"User application",
						MessageBoxButtons.OK,
						MessageBoxIcon.Exclamation);
					return;
				}

				baseView = gr.GetBaseView(baseBranchRef, true, false);
				if (baseView == null)
				{
					MessageBox.Show(
						"Не удалось запустить оболочку просмотра данных.",
						"User application",
						MessageBoxButtons.OK,
						MessageBoxIcon.Exclamation);
					return;
				}					

				baseView.Activate(SW_SHOWMAXIMIZED);		
								
				// Quotes are stripped because each value is wrapped in quotes. For example, street
				// Lenina and house 5 give !find:map_building "Lenina" "5" !select:zoom.
				string cmdLine = "!find:map_building \"" + улица.Text.Replace("\"", string.Empty) + "\" \"" + дом.Text.Replace("\"", string.Empty) + "\" !select:zoom";	   	
				cmdPlace = baseView.Factory.ParseCommandLine(cmdLine);
				if (cmdPlace == null)
				{
					MessageBox.Show(
						"Не удалось создать объект командной строки.",
						"User application",
						MessageBoxButtons.OK,
						MessageBoxIcon.Exclamation);
					return;
				}
				
				baseView.ExecuteCommandLine(cmdPlace);
				
			}
		    finally
		    {		    	
			    // After this, none of these objects may be used; variables left null by an early
			    // return are skipped.
			    if (gr != null) { Marshal.FinalReleaseComObject(gr); }
			    if (baseBranchRef != null) { Marshal.FinalReleaseComObject(baseBranchRef); }
			    if (baseView != null) { Marshal.FinalReleaseComObject(baseView); }
			    if (cmdPlace != null) { Marshal.FinalReleaseComObject(cmdPlace); }
			    
			    // Finalizes unreferenced wrappers too, such as the BaseCollection and Factory
			    // objects never stored in a variable.
			    GC.Collect();
			    GC.WaitForPendingFinalizers();	
			}
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		#region Windows Forms Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private void InitializeComponent()
		{
			this.выборГорода = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.кнопкаПоказать = new System.Windows.Forms.Button();
			this.кнопкаЗакрыть = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.улица = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.дом = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// выборГорода
			// 
			this.выборГорода.FormattingEnabled = true;
			this.выборГорода.Location = new System.Drawing.Point(65, 10);
			this.выборГорода.Name = "выборГорода";
			this.выборГорода.Size = new System.Drawing.Size(207, 21);
			this.выборГорода.Sorted = true;
			this.выборГорода.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(13, 13);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(46, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "Города:";
			// 
			// кнопкаПоказать
			// 
			this.кнопкаПоказать.Location = new System.Drawing.Point(12, 90);
			this.кнопкаПоказать.Name = "кнопкаПоказать";
			this.кнопкаПоказать.Size = new System.Drawing.Size(132, 23);
			this.кнопкаПоказать.TabIndex = 2;
			this.кнопкаПоказать.Text = "Показать";
			this.кнопкаПоказать.UseVisualStyleBackColor = true;
			this.кнопкаПоказать.Click += new System.EventHandler(this.КнопкаПоказатьКлик);
			// 
			// кнопкаЗакрыть
			// 
			this.кнопкаЗакрыть.Location = new System.Drawing.Point(151, 90);
			this.кнопкаЗакрыть.Name = "кнопкаЗакрыть";
			this.кнопкаЗакрыть.Size = new System.Drawing.Size(121, 23);
			this.кнопкаЗакрыть.TabIndex = 3;
			this.кнопкаЗакрыть.Text = "Закрыть";
			this.кнопкаЗакрыть.UseVisualStyleBackColor = true;
			this.кнопкаЗакрыть.Click += new System.EventHandler(this.КнопкаЗакрытьКлик);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(13, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(42, 13);
			this.label2.TabIndex = 4;
			this.label2.Text = "Улица:";
			// 
			// улица
			// 
			this.улица.Location = new System.Drawing.Point(65, 37);
			this.улица.Name = "улица";
			this.улица.Size = new System.Drawing.Size(207, 20);
			this.улица.TabIndex = 5;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(13, 70);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(33, 13);
			this.label3.TabIndex = 6;
			this.label3.Text = "Дом:";
			// 
			// дом
			// 
			this.дом.Location = new System.Drawing.Point(65, 64);
			this.дом.Name = "дом";
			this.дом.Size = new System.Drawing.Size(207, 20);
			this.дом.TabIndex = 7;
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(284, 121);
			this.Controls.Add(this.дом);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.улица);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.кнопкаЗакрыть);
			this.Controls.Add(this.кнопкаПоказать);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.выборГорода);
			this.MaximizeBox = false;
			this.Name = "MainForm";
			this.Text = "Искать адрес";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
