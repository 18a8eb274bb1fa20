/*
 * Turns a lambda such as x => x.A.B into a linked chain of watchers that follows a path of
 * INotifyPropertyChanged objects and raises one event whenever anything along that path changes.
 * Visitor builds the chain from the expression: every property but the last becomes a
 * PropertyWatch link, and the end becomes a tail (PropertyWatchTail, PropertyWatchMulti or
 * WatchCollection). Setting Source on the head subscribes to that object and pushes each child
 * object down the links. Only tails report to their PropertyWatchChain, through Parent.
 * WatchCommandNotifier and PropertyWatchTrigger turn chain events into a command's
 * RaiseCanExecuteChanged or an arbitrary action.
 */
#region -- Using statements --
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using SyreVan.Grids.Grid3.Framework.Threading;
#endregion

namespace SyreVan.Grids.Grid3.Framework.UI.Commands
{
	/// <summary>
	/// Inner link of a chain: it subscribes to its Source and, when the watched property changes,
	/// reads the child object with the getter and makes it Next's Source, so the rest of the chain
	/// follows the new object. It never notifies the chain itself; the change surfaces because the
	/// tail's Source setter notifies.
	/// </summary>
	public class PropertyWatch : IPropertyWatch
	{
		#region -- Public Events --

		#endregion

		#region -- Protected Events --

		#endregion

		#region -- Constructors --

		public PropertyWatch(string propertyName, Func<INotifyPropertyChanged, INotifyPropertyChanged> getter)
		{
			if (string.IsNullOrWhiteSpace(propertyName))
				throw new ArgumentOutOfRangeException("propertyName must be not empty");
			if (getter == null)
				throw new ArgumentNullException("getter");
			_propName = propertyName;
			_getter = getter;
		}

		/// <summary>
		/// The watched name comes from PropertySelectorUtils.GetPropertyName and is compared with
		/// the names the source raises in PropertyChanged, so Next is repointed only when they
		/// match.
		/// </summary>
		public PropertyWatch(Expression<Func<INotifyPropertyChanged, INotifyPropertyChanged>> getterExpr)
		{
			_propName = PropertySelectorUtils.GetPropertyName(getterExpr);
			if (getterExpr == null)
				throw new ArgumentNullException("getterExpr");
			_getter = getterExpr.Compile();
		}

		#endregion

		#region -- Public Properties --

		public IPropertyWatch Next { get; set; }

		public string PropertyName { get { return _propName; } }

		/// <summary>
		/// Assigning a different object moves the subscription and at once pushes the new child to
		/// Next, so the whole path below is resolved again; assigning the same reference does
		/// nothing.
		/// </summary>
		public INotifyPropertyChanged Source { get { return _source; } set { if (_source != value) { if (_source != null) _source.PropertyChanged -= _source_PropertyChanged; _source = value; if (_source != null) _source.PropertyChanged += _source_PropertyChanged;  OnWatchedPropertyChanged(_propName); } } }

		#endregion

		#region -- Public Methods --

		/// <summary>
		/// Returns a link with the same name and getter but no Source and no Next;
		/// PropertyWatchChain.Clone wires Next through Cons.
		/// </summary>
		public PropertyWatch Clone()
		{
			return new PropertyWatch(PropertyName, _getter);
		}

		#endregion

		#region -- Non-Public Properties --

		#endregion

		#region -- Non-Public Methods --

		/// <summary>
		/// Follows Next until a tail, which returns itself; a link with no Next yields null.
		/// </summary>
		public IPropertyWatchTail GetTail() {
			if (Next != null) return Next.GetTail();
			else return null;
		}

		#endregion

		#region -- Overrides --

		#endregion

		#region -- Event Handlers --

		private void _source_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnWatchedPropertyChanged(e.PropertyName);
		}

		#endregion

		#region -- Data --

		private string _propName;
		private Func<INotifyPropertyChanged, INotifyPropertyChanged> _getter;
		private INotifyPropertyChanged _source;

		/// <summary>
		/// Only a change of this link's own property repoints Next; other property names from the
		/// same source are ignored here.
		/// </summary>
		private void OnWatchedPropertyChanged(string propertyName)
		{
			if (Next != null && propertyName == _propName)
				Next.Source = Source == null ? null : _getter(Source);
		}
		#endregion
	}
	/// <summary>
	/// Owns a sequence of links that always ends in a tail, whose Parent points back here so that
	/// tail notifications become WatchedPropertyChanged. Links are added in front with Cons, so a
	/// chain is built from the leaf towards the root.
	/// </summary>
	public class PropertyWatchChain
	{
		#region -- Public Events --

		public event EventHandler<EventArgs> WatchedPropertyChanged;

		#endregion

		#region -- Protected Events --

		#endregion

		#region -- Constructors --

		public PropertyWatchChain(IPropertyWatchTail tail) {
			if (tail == null)
				throw new ArgumentNullException("tail");
			Head = tail;
			tail.Parent = this;
		}

		#endregion

		#region -- Public Properties --

		public IPropertyWatch Head { get; private set; }

		#endregion

		#region -- Public Methods --

		public static PropertyWatchChain FromLambda<T>(Expression<Func<T, object>> expr)
			where T : class, INotifyPropertyChanged {
			return Visitor.Visit(expr);
		}

		/// <summary>
		/// Makes the previous Head the Next of head and returns this chain, so calls can be strung
		/// together.
		/// </summary>
		public PropertyWatchChain Cons(PropertyWatch head)
		{
			if (head == null)
				throw new ArgumentNullException("head");
			head.Next = Head;
			Head = head;
			return this;
		}

		internal void OnWatchedPropertyChanged()
		{
			EventHandler<EventArgs> handler = WatchedPropertyChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		/// <summary>
		/// Produces an unattached copy with the same structure; WatchCollection uses it to give
		/// each element its own chain.
		/// </summary>
		internal PropertyWatchChain Clone()
		{
			return Clone(Head, null);
		}

		#endregion

		#region -- Non-Public Properties --

		#endregion

		#region -- Non-Public Methods --

		/// <summary>
		/// Recurses to the tail first, wraps the tail's clone in a new chain, then on the way back
		/// Cons-es a clone of each link, so order is kept: for A -&gt; B -&gt; tail, the tail is
		/// wrapped, then B and then A are prepended. Every item that is not a tail is cast to
		/// PropertyWatch.
		/// </summary>
		private PropertyWatchChain Clone(IPropertyWatch item, PropertyWatchChain accumulate)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			if (item is IPropertyWatchTail)
				return new PropertyWatchChain(((IPropertyWatchTail)item).Clone());
			else
			{
				var pw = (PropertyWatch)item;
				return Clone(pw.Next, accumulate).Cons(pw.Clone());
			}
		}

		#endregion

		#region -- Overrides --

		#endregion
	}
	/// <summary>
	/// Tail that hands one object to several sub-chains, each built from its own lambda, and
	/// reports a change whenever any of them does.
	/// </summary>
	public class PropertyWatchMulti : IPropertyWatchTail
	{
		#region -- Public Events --

		#endregion

		#region -- Protected Events --

		#endregion

		#region -- Constructors --

		public PropertyWatchMulti(IEnumerable<PropertyWatchChain> chains) {
			if (chains == null)
				throw new ArgumentNullException("chains");
			_chains = chains.ToList();
			foreach (var chain in _chains)
				chain.WatchedPropertyChanged += t_WatchedPropertyChanged;
		}

		#endregion

		#region -- Public Properties --

		/// <summary>
		/// Every sub-chain's head receives the same object; whether a sub-chain then fires depends
		/// on its own path.
		/// </summary>
		public INotifyPropertyChanged Source { get { return _source; } set { if (_source != value) { _source = value; foreach (var chain in _chains) chain.Head.Source = value; } } }

		#endregion

		#region -- Public Methods --

		public IPropertyWatchTail Clone()
		{
			return new PropertyWatchMulti(_chains.Select((x) => x.Clone()));
		}

		#endregion

		#region -- Non-Public Properties --


		#endregion

		#region -- Non-Public Methods --

		private void t_WatchedPropertyChanged(object sender, EventArgs e)
		{
			if (Parent != null)
				Parent.OnWatchedPropertyChanged();
		}

		#endregion

		#region -- Overrides --

		#endregion

		#region -- Event Handlers --

		#endregion

		#region -- Data --
		private readonly List<PropertyWatchChain> _chains ;
		private INotifyPropertyChanged _source;

		#endregion

		public PropertyWatchChain Parent { get; set; }

		public IPropertyWatchTail GetTail() {
			return this;
		}
	}
	/// <summary>
	/// Last link of a chain: watches one property name on its Source and notifies Parent.
	/// </summary>
	public class PropertyWatchTail : IPropertyWatchTail
	{
		#region -- Public Events --

		#endregion

		#region -- Protected Events --

		#endregion

		#region -- Constructors --

		public PropertyWatchTail(string propertyName) {
			_propName = propertyName;
		}

		#endregion

		#region -- Public Properties --

		public PropertyWatchChain Parent { get; set; }

		public string PropertyName { get { return _propName; } }

		/// <summary>
		/// A new object counts as a change whatever the property name, because null is passed to
		/// the filter below.
		/// </summary>
		public INotifyPropertyChanged Source { get { return _source; } set { if (_source != value) { if (_source != null) _source.PropertyChanged -= _source_PropertyChanged; _source = value; if (_source != null) _source.PropertyChanged += _source_PropertyChanged; OnWatchedPropertyChanged(null); } } }

		#endregion

		#region -- Public Methods --

		public IPropertyWatchTail Clone()
		{
			return new PropertyWatchTail(PropertyName);
		}

		#endregion

		#region -- Non-Public Properties --

		#endregion

		#region -- Non-Public Methods --

		public IPropertyWatchTail GetTail() {
			return this;
		}

		#endregion

		#region -- Overrides --

		#endregion

		#region -- Event Handlers --

		private void _source_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnWatchedPropertyChanged(e.PropertyName);
		}

		#endregion

		#region -- Data --

		#endregion

		private string _propName;
		private INotifyPropertyChanged _source;

		/// <summary>
		/// Passes on a null event name (also used when Source is replaced), any event when the tail
		/// has no name, or an exact name match; for a tail on B, a PropertyChanged for C on the
		/// same object is dropped.
		/// </summary>
		private void OnWatchedPropertyChanged(string propertyName)
		{
			if (propertyName == null || _propName == null || propertyName == _propName) {
				if (Parent != null)
					Parent.OnWatchedPropertyChanged();
			}
		}
	}
	/// <summary>
	/// Runs Action each time the chain reports a change; Source reads and writes the source of the
	/// chain's head.
	/// </summary>
	public class PropertyWatchTrigger
	{
		#region -- Public Events --

		#endregion

		#region -- Protected Events --

		#endregion

		#region -- Constructors --

		public PropertyWatchTrigger(PropertyWatchChain watch) {
			if (watch == null)
				throw new ArgumentNullException("watch");
			_watch = watch;
			_watch.WatchedPropertyChanged += _watch_WatchedPropertyChanged;
		}

		public PropertyWatchTrigger(PropertyWatchChain watch, Action action) : this(watch) {
			Action = action;
		}

		/// <summary>
		/// Source is set after Action, so this assignment can run the action once during
		/// construction.
		/// </summary>
		public PropertyWatchTrigger(PropertyWatchChain watch, Action action, INotifyPropertyChanged source) : this(watch, action) {
			Source = source;
		}

		#endregion

		#region -- Public Properties --

		public Action Action { get; set; }

		public INotifyPropertyChanged Source { get { return _watch.Head.Source; } set { _watch.Head.Source = value; } }

		#endregion

		#region -- Public Methods --

		#endregion

		#region -- Non-Public Properties --

		#endregion

		#region -- Non-Public Methods --

		#endregion

		#region -- Overrides --

		#endregion

		#region -- Event Handlers --

		private void _watch_WatchedPropertyChanged(object sender, EventArgs e)
		{
			if (Action != null)
				Action();
		}

		#endregion

		#region -- Data --

		private PropertyWatchChain _watch;

		#endregion
	}
	/// <summary>
	/// Translates a lambda body from the outside in: the last property accessed becomes the tail,
	/// each property before it is Cons-ed in front, and reaching the lambda parameter returns the
	/// finished chain. For x =&gt; x.A.B this gives PropertyWatch(A) -&gt; PropertyWatchTail(B).
	/// </summary>
	static class Visitor
	{
		private static System.Reflection.MethodInfo _multiWatchInfo;
		private static System.Reflection.MethodInfo _collectionWatchInfo;

		/// <summary>
		/// MultiWatch and CollectionWatch are looked up on PropertyWatchExtensions so calls to them
		/// can be recognised in expressions; calls are matched by declaring type and name only.
		/// </summary>
		static Visitor() {
			var reflectExt = typeof(PropertyWatchExtensions).GetTypeInfo();
			_multiWatchInfo = reflectExt.GetDeclaredMethod("MultiWatch");
			_collectionWatchInfo = reflectExt.GetDeclaredMethod("CollectionWatch");
		}

		public static PropertyWatchChain Visit<T>(Expression<Func<T,object>> expr) where T : class, INotifyPropertyChanged
		{
			var e = Visit(expr.Body, null);
			if (e == null)
				throw new Exception("Empty PropertyWatchChain. Lambda may not be a parameter.");
			return e;
		}

		/// <summary>
		/// Each argument of MultiWatch or CollectionWatch is a quoted lambda with one
		/// INotifyPropertyChanged parameter; its body is visited from scratch, giving an
		/// independent chain rooted at that parameter.
		/// </summary>
		private static PropertyWatchChain VisitQuote(Expression expr)
		{
			if (expr.NodeType != ExpressionType.Quote)
				throw new ArgumentOutOfRangeException("Expression expr must be a constant lambda expression");
			var lambda = (LambdaExpression)((UnaryExpression)expr).Operand;
			if(lambda.Parameters.Count!=1)
				throw new ArgumentOutOfRangeException("Expression expr must have exactly one parameter");
			if (!typeof(INotifyPropertyChanged).GetTypeInfo().IsAssignableFrom(lambda.Parameters[0].Type.GetTypeInfo()))
				throw new ArgumentOutOfRangeException("Lambda parameter must implement INotifyPropertyChanged");
			var e = Visit(lambda.Body, null);
			if (e == null)
				throw new Exception("Empty PropertyWatchChain. Lambda may not be a parameter.");
			return e;
		}

		private static PropertyWatchChain Visit(Expression expr, PropertyWatchChain chain)
		{
			switch (expr.NodeType) {
				// Conversions are stepped through, including the one added when a property of
				// value type is returned as object.
				case ExpressionType.Convert:
				case ExpressionType.Quote:
					return Visit(((UnaryExpression)expr).Operand, chain); ;
				case ExpressionType.Call:
					return VisitMethodCall((MethodCallExpression)expr);
				case ExpressionType.MemberAccess:
					return VisitMemberAccess((MemberExpression)expr, chain);
				// The parameter ends the walk; a chain that is still null here means the lambda
				// body was only its parameter.
				case ExpressionType.Parameter:
					return chain;
				default:
					throw new Exception(string.Format("Unhandled expression type: '{0}'", expr.NodeType));
			}
		}

		private static PropertyWatchChain VisitMethodCall(MethodCallExpression call)
		{
			if (call.Method.DeclaringType == _multiWatchInfo.DeclaringType && call.Method.Name == _multiWatchInfo.Name)
				return VisitMultiWatch(call);
			else if (call.Method.DeclaringType == _collectionWatchInfo.DeclaringType && call.Method.Name == _collectionWatchInfo.Name)
				return VisitCollectionWatch(call);
			throw new ArgumentOutOfRangeException(string.Format(
				"Method '{0}' is called in expression. Only property access, convertion and methods '{1}' and '{2} are allowed.",
				call.Method.Name, _multiWatchInfo.Name, _collectionWatchInfo.Name));
		}

		/// <summary>
		/// Arguments[0] is the collection expression and Arguments[1] the array of element lambdas.
		/// No lambdas gives a WatchCollection that watches only adds, removes and resets; one gives
		/// that chain; several are combined under a PropertyWatchMulti.
		/// </summary>
		private static PropertyWatchChain VisitCollectionWatch(MethodCallExpression call)
		{
			var collectionExpr = call.Arguments[0];
			var subPatterns = ((NewArrayExpression)call.Arguments[1]).Expressions;
			PropertyWatchChain pattern;
			switch (subPatterns.Count) {
				case 0://null
					pattern = null;
					break;
				case 1://single chain
					pattern = VisitQuote(subPatterns[0]);
					break;
				default://multiple chains
					pattern = new PropertyWatchChain(new PropertyWatchMulti(subPatterns.Select((x) => VisitQuote(x))));
					break;
			}
			var elementType = call.Method.GetGenericArguments()[0];//the generic argument of CollectionWatch is the collection item type
			// The element type is known only at run time, so WatchCollection of that type is
			// created by reflection through its constructor taking one PropertyWatchChain. The
			// collection expression is then visited, so the property holding the collection is
			// Cons-ed in front of this tail.
			PropertyWatchChain chain = new PropertyWatchChain(typeof(WatchCollection<>).MakeGenericType(elementType).GetTypeInfo().DeclaredConstructors.Single(x => x.GetParameters().Length==1 && x.GetParameters()[0].ParameterType == typeof(PropertyWatchChain)).Invoke(new object[] { pattern }) as IPropertyWatchTail);
			return Visit(collectionExpr, chain);
		}

		/// <summary>
		/// The watched object gets a PropertyWatchMulti tail built from the sub-lambdas, and the
		/// path leading to that object is then Cons-ed in front.
		/// </summary>
		private static PropertyWatchChain VisitMultiWatch(MethodCallExpression call)
		{
			var watchedExpr = call.Arguments[0];
			var subPatterns = ((NewArrayExpression)call.Arguments[1]).Expressions.Select((x) => VisitQuote(x));
			return Visit(watchedExpr, new PropertyWatchChain(new PropertyWatchMulti(subPatterns)));
		}

		/// <summary>
		/// With no chain yet, this property is the leaf and becomes a PropertyWatchTail. Otherwise
		/// it leads to the chain built so far, so a getter p =&gt; ((Owner)p).Prop is compiled into
		/// a PropertyWatch and prepended. The owner must implement INotifyPropertyChanged because
		/// the link subscribes to it.
		/// </summary>
		private static PropertyWatchChain VisitMemberAccess(MemberExpression mex, PropertyWatchChain chain)
		{
			var info = mex.Member;
			if (!(info is System.Reflection.PropertyInfo))
				throw new ArgumentOutOfRangeException(string.Format("Expression accesses member '{0}.{1}' that is not a property ", info.DeclaringType.Name, info.Name));
			if (chain == null)
				chain = new PropertyWatchChain(new PropertyWatchTail(info.Name));
			else {
				var lastObjType = mex.Expression.Type;
				if (!typeof(INotifyPropertyChanged).GetTypeInfo().IsAssignableFrom(lastObjType.GetTypeInfo()))
					throw new ArgumentOutOfRangeException(string.Format("All watched objects must implement INotifyPropertyChanged. Property '{0}' applies to object of type '{1}' that doesnt. ", info.Name, lastObjType.Name));


				var param = Expression.Parameter(typeof(INotifyPropertyChanged), "p");
				var getter = new PropertyWatch(Expression.Lambda<Func<INotifyPropertyChanged, INotifyPropertyChanged>>(Expression.MakeMemberAccess(Expression.Convert(param,lastObjType), mex.Member), param));
				chain.Cons(getter);
			}
			return Visit(mex.Expression, chain);
		}
	}
	/// <summary>
	/// Tail for an ObservableCollection&lt;T&gt;: reports adds, removes and resets, and with a
	/// pattern also every change reported by the pattern clone kept for each non-null element.
	/// </summary>
	public class WatchCollection<T> : IPropertyWatchTail
	{
		#region -- Public Events --

		#endregion

		#region -- Protected Events --

		#endregion

		#region -- Constructors --

		public WatchCollection(PropertyWatchChain pattern) {
			_pattern = pattern;
			_hasSuccessors = (pattern != null);
			// Element chains need elements they can subscribe to, so a pattern is accepted only
			// when T implements INotifyPropertyChanged.
			if(_hasSuccessors && !typeof(INotifyPropertyChanged).GetTypeInfo().IsAssignableFrom(typeof(T).GetTypeInfo()))
				throw new ArgumentException("WatchCollection must have pattern==null if the elements of the watched collection dont implement INotifyPropertyChanged");
		}

		#endregion

		#region -- Public Properties --

		public INotifyPropertyChanged Source
		{
			get { return _source; }
			set
			{
				// A non-null Source must be an ObservableCollection<T> or this throws; element
				// chains are rebuilt for the new collection, and Parent is notified in every case.
				if (_source != value) {
					if (_collection != null)
						_collection.CollectionChanged -= _source_CollectionChanged;
					_source = value;
					if (_source != null) {
						_collection = value as System.Collections.ObjectModel.ObservableCollection<T>;
						if (_collection == null)
							throw new ArgumentOutOfRangeException(string.Format("value must be ObservableCollection<{0}>", typeof(T).Name));
						_collection.CollectionChanged += _source_CollectionChanged;
						CreateSuccessors();
					}
					else
						_next = null;

					OnWatchedPropertyChanged();
				}
			}
		}

		#endregion

		#region -- Public Methods --

		public IPropertyWatchTail Clone()
		{
			return new WatchCollection<T>(_pattern);
		}

		#endregion

		#region -- Non-Public Properties --

		#endregion

		#region -- Non-Public Methods --

		private void _source_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			if (_hasSuccessors) {
				// A Reset rebuilds all element chains; any other action drops the clone of each
				// removed item and adds one for each new item, so Replace and Move are handled as
				// a remove followed by an add.
				if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
					CreateSuccessors();
				else {
					if (e.OldItems != null)
						foreach (INotifyPropertyChanged old in e.OldItems) {
							// Clones are matched to removed items by reference to their head
							// Source; if the same item is in the list twice, one of its clones
							// goes for each copy removed.
							var queued = _next.FirstOrDefault((x) => x.Head.Source == old);
							if (queued != null) {
								_next.Remove(queued);
								queued.WatchedPropertyChanged -= next_WatchedPropertyChanged;
							}
						}
					if (e.NewItems != null)
						foreach (INotifyPropertyChanged added in e.NewItems) {
							var succ = _pattern.Clone();
							succ.Head.Source = added;
							_next.Add(succ);
							succ.WatchedPropertyChanged += next_WatchedPropertyChanged;
						}
				}
			}
			// Parent is notified of every collection change, even when there is no pattern.
			OnWatchedPropertyChanged();
		}

		/// <summary>
		/// Detaches the old element chains before replacing them, so a discarded clone no longer
		/// notifies this tail; null elements get no chain.
		/// </summary>
		private void CreateSuccessors()
		{
			if(!_hasSuccessors)
				return;
			if(_next!= null)
				foreach (var successor in _next)
					successor.WatchedPropertyChanged -= next_WatchedPropertyChanged;
			_next = _collection.Where((x) => x!=null).Cast<INotifyPropertyChanged>().Select((x) => {
				var item = _pattern.Clone();
				item.Head.Source = x;
				item.WatchedPropertyChanged += next_WatchedPropertyChanged;
				return item;
			}).ToList();
		}

		private void next_WatchedPropertyChanged(object sender, EventArgs e)
		{
			OnWatchedPropertyChanged();
		}
		#endregion

		#region -- Overrides --

		#endregion

		#region -- Event Handlers --

		#endregion

		#region -- Data --
		private readonly PropertyWatchChain _pattern;
		private System.Collections.Generic.List<PropertyWatchChain> _next;
		private bool _hasSuccessors;
		private INotifyPropertyChanged _source;
		private System.Collections.ObjectModel.ObservableCollection<T> _collection;
		public PropertyWatchChain Parent { get; set; }

		public IPropertyWatchTail GetTail() {
			return this;
		}

		private void OnWatchedPropertyChanged()
		{
			if (Parent != null)
				Parent.OnWatchedPropertyChanged();
		}
		#endregion
	}
	/// <summary>
	/// Keeps a command's executability current: one chain per expression, and each change calls
	/// RaiseCanExecuteChanged on the command.
	/// </summary>
	public class WatchCommandNotifier<T> : IDisposable where T : class, INotifyPropertyChanged
	{
		private readonly CommandBase _command ;
		private readonly List<PropertyWatchChain> _chains;
		private T _source;

		public WatchCommandNotifier(CommandBase command, T source, params Expression<Func<T,object>>[] exprList)
		{
			_command = command;
			_chains = exprList.Select(MakePropertyWatchChain).ToList();
			// Source is assigned last, after every chain is built and subscribed, so a non-null
			// source resolves all paths and may raise the command once.
			Source = source;
		}

		private PropertyWatchChain MakePropertyWatchChain(Expression<Func<T, object>> expr)
		{
			PropertyWatchChain chain = PropertyWatchChain.FromLambda(expr);
			chain.WatchedPropertyChanged += OnWatchedPropertyChanged;
			return chain;
		}

		private void OnWatchedPropertyChanged(object sender, EventArgs e)
		{
			_command.RaiseCanExecuteChanged();
		}
		public T Source { get { return _source; } set { if (_source != value) { _source = value; foreach (var chain in _chains) chain.Head.Source = _source; } } }

		/// <summary>
		/// After this, changes reported by the chains no longer reach the command.
		/// </summary>
		public void Dispose()
		{
			foreach (var chain in _chains)
				chain.WatchedPropertyChanged -= OnWatchedPropertyChanged;
		}
	}
}
