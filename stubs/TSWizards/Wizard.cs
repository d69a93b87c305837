// Stands in for the outside TSWizards library (a WinForms wizard framework): the wizard form, its
// interior steps and their events, with only the members PAYURecharge calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TSWizards
{
	public delegate void ShowStepEventHandler(object sender, ShowStepEventArgs e);

	public class ShowStepEventArgs : EventArgs
	{
	}

	/// <summary>
	/// One page of a wizard. The wizard shows StepTitle and StepDescription above it and moves to
	/// NextStep (or "FINISHED") or back to PreviousStep.
	/// </summary>
	public class BaseInteriorStep : UserControl
	{
		protected Label Description;

		public string NextStep { get; set; }
		public string PreviousStep { get; set; }
		public string StepTitle { get; set; }
		public BaseWizard Wizard { get; internal set; }

		public event CancelEventHandler ValidateStep;
		public event ShowStepEventHandler ShowStep;

		public BaseInteriorStep()
		{
			// The wizard's header shows the description, so the step's own label stays hidden.
			Description = new Label();
			Description.Visible = false;
			Controls.Add(Description);
		}

		public string StepDescription
		{
			get { return Description.Text; }
			set { Description.Text = value; }
		}

		internal void RaiseValidateStep(CancelEventArgs e)
		{
			if (ValidateStep != null)
				ValidateStep(this, e);
		}

		internal void RaiseShowStep(ShowStepEventArgs e)
		{
			if (ShowStep != null)
				ShowStep(this, e);
		}
	}

	/// <summary>
	/// The wizard form: a header with the step's title and description, the current step, and
	/// Back, Next and Cancel buttons. Next validates the step first; MoveNext moves without it.
	/// </summary>
	public class BaseWizard : Form
	{
		private const string Finished = "FINISHED";

		protected Button back;
		protected Button next;
		protected Button cancel;
		private Label title;
		private Label description;
		private Panel stepPanel;

		private readonly Dictionary<string, BaseInteriorStep> steps = new Dictionary<string, BaseInteriorStep>();
		private BaseInteriorStep current;

		public string FirstStepName { get; set; }

		public BaseWizard()
		{
			ClientSize = new Size(480, 360);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;

			Panel header = new Panel();
			header.Dock = DockStyle.Top;
			header.Height = 60;
			header.BackColor = Color.White;
			title = new Label();
			title.Font = new Font(Font, FontStyle.Bold);
			title.SetBounds(12, 8, 456, 18);
			description = new Label();
			description.SetBounds(24, 30, 444, 28);
			header.Controls.Add(title);
			header.Controls.Add(description);

			Panel buttons = new Panel();
			buttons.Dock = DockStyle.Bottom;
			buttons.Height = 48;
			back = new Button();
			back.Text = "< &Back";
			back.SetBounds(224, 12, 75, 24);
			back.Click += delegate { MoveBack(); };
			next = new Button();
			next.Text = "&Next >";
			next.SetBounds(304, 12, 75, 24);
			next.Click += delegate { OnNext(); };
			cancel = new Button();
			cancel.Text = "Cancel";
			cancel.SetBounds(392, 12, 75, 24);
			cancel.Click += delegate { DialogResult = DialogResult.Cancel; Close(); };
			buttons.Controls.AddRange(new Control[] { back, next, cancel });

			stepPanel = new Panel();
			stepPanel.Dock = DockStyle.Fill;

			Controls.Add(stepPanel);
			Controls.Add(buttons);
			Controls.Add(header);
		}

		public void AddStep(string name, BaseInteriorStep step)
		{
			step.Wizard = this;
			step.Dock = DockStyle.Fill;
			step.Visible = false;
			steps.Add(name, step);
			stepPanel.Controls.Add(step);
		}

		public BaseInteriorStep GetStep(string name)
		{
			BaseInteriorStep step;
			steps.TryGetValue(name, out step);
			return step;
		}

		public void SetCurrentStep(string name)
		{
			BaseInteriorStep step;
			if (name == null || !steps.TryGetValue(name, out step))
				throw new ArgumentException("No wizard step named '" + name + "'", "name");

			if (current != null)
				current.Hide();
			current = step;
			title.Text = step.StepTitle;
			description.Text = step.StepDescription;
			step.Show();
			step.RaiseShowStep(new ShowStepEventArgs());
		}

		/// <summary>
		/// Moves to the current step's NextStep without validating it; "FINISHED" closes the wizard.
		/// </summary>
		public void MoveNext()
		{
			if (current.NextStep == Finished)
			{
				DialogResult = DialogResult.OK;
				Close();
			}
			else
				SetCurrentStep(current.NextStep);
		}

		public void MoveBack()
		{
			SetCurrentStep(current.PreviousStep);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			SetCurrentStep(FirstStepName);
		}

		private void OnNext()
		{
			CancelEventArgs e = new CancelEventArgs();
			current.RaiseValidateStep(e);
			if (!e.Cancel)
				MoveNext();
		}
	}
}
