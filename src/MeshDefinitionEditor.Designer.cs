namespace LANNOLOR.Amelia.Flooding
{
	partial class MeshDefinitionEditor
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "MeshDefinitionEditor";
			this.Size = new System.Drawing.Size(444, 366);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
