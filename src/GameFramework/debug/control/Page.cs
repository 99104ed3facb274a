/*
 * Defines a debug menu page that shows a vertical list of buttons, one per subpage; clicking a
 * button pushes that subpage onto the page's stack. Each subpage is paired with its button so that
 * removal drops both together. Whenever the stack reference changes, it passes down through the
 * whole subpage tree, and a detached subpage gets a null stack. Navigation and focus calls go
 * straight to the button list.
 */
using System;
using System.Collections.Generic;
using GameFramework.debug.control;
using GameFramework.reflection;
using UnityEngine;

namespace GameFramework.debug.control
{
public class Page : UI.Container, IDisposable, INavigatable {
	private class SubPage {
		public SubPage(UI.Button button, Page page) {
			Button = button;
			Page = page;
		}

		public UI.Button Button {get;set;}
		public Page Page {get;set;}
	}

	public Page(string title) : base(0,0) {
		Title = title;
		// The list becomes a child at construction, and subpage buttons are added into it.
		Add(list);
	}

	private IPageStack _stack = null;
	public IPageStack Stack {
		get {
			return _stack;
		}
		set {
			// The inequality check stops repeated assignments of the same stack from walking the
			// subtree again.
			if (_stack != value) {
				_stack = value;
				_subPages.ForEach(sp => sp.Page.Stack = Stack);
			}
		}
	}

	public string Title {get; protected set;}

	public override void Dispose() {
		RemoveAllSubPages();
	}

	public void Add(Page page) {
		UI.Button button = new UI.Button(0, 0, 0, 0, page.Title, OnSubPageClicked);
		list.Add(button);
		_subPages.Add(new SubPage(button, page));
		page.Stack = Stack;
	}

	public void Remove(Page page) {
		// If a page was added twice, only the first matching entry is removed.
		SubPage subPage = _subPages.Find(sp => sp.Page == page);
		if (subPage != null) {
			_subPages.Remove(subPage);
			list.Remove(subPage.Button);
			page.Stack = null;
		}
	}

	public void RemoveAllSubPages() {
		// Always removes the front entry until none remain, because Remove changes the list being
		// walked.
		while (_subPages.Count > 0) {
			Remove(_subPages[0].Page);
		}
	}

	protected Page FindPage(Predicate<Page> predicate) {
		SubPage subPage = _subPages.Find(sp => predicate(sp.Page));
		return subPage != null ? subPage.Page : null;
	}

	private void OnSubPageClicked(UI.Button button) {
		SubPage subPage = _subPages.Find(sp => sp.Button == button);
		// Clicks are ignored while the page is not attached to a stack.
		if (subPage != null && Stack != null) {
			Stack.Push(subPage.Page);
		}
	}

	public override bool OnUp()
	{
		return list.OnUp();
	}

	public override bool OnDown()
	{
        return list.OnDown();
	}

	public override void OnEnter()
	{
		list.OnEnter();
	}

	public override void OnFocus()
	{
		list.OnFocus();
	}

	public override void OnUnfocus()
	{
		list.OnUnfocus();
	}

    private List<SubPage> _subPages = new List<SubPage>();

    public UI.VLayout list = new UI.VLayout(0,0);
};

} // namespace
