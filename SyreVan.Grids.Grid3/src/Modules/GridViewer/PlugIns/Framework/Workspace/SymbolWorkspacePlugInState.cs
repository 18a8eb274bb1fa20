/*
 * Captures and restores the state of a plug-in's symbol text box: its document, caret, selection
 * anchor, text style and attachment. OnCopyFrom takes a snapshot from a live plug-in. OnApplyTo
 * writes the document, attachment and caret back into a plug-in.
 */
using System;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace
{
	public abstract class SymbolWorkspacePlugInState<TP, TC> : WorkspacePlugInState<TP> where TP : SymbolWorkspacePlugIn<TC> where TC : SymbolWorkspaceCore
	{
		public Document Document { get; set; }
		public int? SelectionAnchor { get; set; }
		public int InsertionPoint { get; set; }
		public TextStyle TextStyle { get; set; }
		public FileData Attachment { get; set; }

		protected void CopyInsertionPoint(TP plugIn)
		{
			Controller controller = plugIn.Core.SymbolTextBox.Controller;
			InsertionPoint = controller.InsertionPoint;
			SelectionAnchor = controller.SelectionAnchor;
		}

		protected override void OnCopyFrom(TP plugIn)
		{
			CopyInsertionPoint(plugIn);
			var textBox = plugIn.Core.SymbolTextBox;
			// The snapshot keeps its own clone, so later edits in the text box do not reach the
			// stored document.
			Document = textBox.Document.Clone() as Document;
			TextStyle = new TextStyle();
			textBox.Controller.TextStyle.CopyTo(TextStyle);
			Attachment = plugIn.Core.Attachment;
		}

		protected void ApplyInsertionPoint(TP plugIn)
		{
			Controller controller = plugIn.Core.SymbolTextBox.Controller;
			if (SelectionAnchor.HasValue)
				controller.SetSelectionAnchor(SelectionAnchor.Value, GetInsertionPointRequest.Force);
			controller.InsertionPoint = InsertionPoint;
		}

		protected override void OnApplyTo(TP plugIn)
		{
			// The stored document is cloned again, so the same snapshot can be applied more than
			// once without sharing one document with the box.
			plugIn.Core.SymbolTextBox.Document = Document.Clone() as Document;
			plugIn.Core.Attachment = Attachment;
			ApplyInsertionPoint(plugIn);
		}
	}
}
