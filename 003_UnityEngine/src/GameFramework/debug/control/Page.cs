using System;
using System.Collections.Generic;
using GameFramework.debug.control;
using GameFramework.reflection;
using UnityEngine;

namespace GameFramework.debug.control
{
public class Page : UI.Container, IDisposable, INavigatable {
	/// <summary>
	/// Pairs a sub-page with the button that opens it.
	/// </summary>
	private class SubPage {
		public SubPage(UI.Button button, Page page) {
			Button = button;
			Page = page;
		}

		public UI.Button Button {get;set;}
		public Page Page {get;set;}
	}

	public Page(string title) : base(0,0) {
	}

	private IPageStack _stack = null;
	public IPageStack Stack {
		get {
			return _stack;
		}
		set {
			// The new stack is passed down only on change; each sub-page repeats this for its own
			// sub-pages, so the whole tree shares one stack.
			if (_stack != value) {
				_stack = value;
				_subPages.ForEach(sp => sp.Page.Stack = Stack);
			}
		}
	}

	public string Title {get; protected set;}

	/// <summary>
	/// Detaches every sub-page so none keeps a link to this page.
	/// </summary>
	public override void Dispose() {
		RemoveAllSubPages();
	}

	public void Add(Page page) {
	}

	public void Remove(Page page) {
	}

	public void RemoveAllSubPages() {
	}

	protected Page FindPage(Predicate<Page> predicate) {
		return null;
	}

	private void OnSubPageClicked(UI.Button button) {
	}

	public override bool OnUp()
	{
		return false;
	}

	public override bool OnDown()
	{
        return false;
	}

	public override void OnEnter()
	{
	}

	public override void OnFocus()
	{
	}

	public override void OnUnfocus()
	{
	}

    private List<SubPage> _subPages = new List<SubPage>();

    public UI.VLayout list = new UI.VLayout(0,0);
};

} // namespace
