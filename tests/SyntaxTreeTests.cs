/*
 * Unit tests for the syntax tree classes, written with xUnit. Some tests build small trees and
 * check that constructors and Add keep children, operators and types as given, by reference.
 * Others check visitor dispatch with a recording visitor and with one that overrides nothing. The
 * last test checks that lists handed to constructors are kept and shared rather than replaced.
 */
using System.Collections.Generic;
using SyntaxTree;
using Xunit;

public class SyntaxTreeTests {
    /// <summary>
    /// Overrides one visit per node class and logs which overload ran; only the StatementList
    /// override goes on to visit children.
    /// </summary>
    class Recorder : Visitor {
        public List<string> Seen = new List<string>();
        /// <summary>
        /// T is inferred from the parameter type of the calling override, so the logged name
        /// identifies the overload that was chosen, not the node's runtime class.
        /// </summary>
        void Log<T>(T node) => Seen.Add(typeof(T).Name);
        public override void visit(SyntaxTreeNode n) => Log(n);
        public override void visit(Statement n) => Log(n);
        public override void visit(AssignStatement n) => Log(n);
        public override void visit(WhileStatement n) => Log(n);
        public override void visit(EmptyStatement n) => Log(n);
        public override void visit(MainBlock n) => Log(n);
        public override void visit(VarList n) => Log(n);
        public override void visit(VarWithIndexList n) => Log(n);
        public override void visit(IfStatement n) => Log(n);
        public override void visit(Expression n) => Log(n);
        public override void visit(BinaryExpression n) => Log(n);
        public override void visit(UnaryExpression n) => Log(n);
        public override void visit(VarNode n) => Log(n);
        public override void visit(ConstExpression n) => Log(n);
        public override void visit(BoolConstExpression n) => Log(n);
        public override void visit(IntConstExpression n) => Log(n);
        public override void visit(DoubleConstExpression n) => Log(n);
        public override void visit(VarWithIndex n) => Log(n);
        public override void visit(VarDefStatement n) => Log(n);
        public override void visit(VarWithIndexDefStatement n) => Log(n);
        /// <summary>
        /// Visits direct children only; each child's override logs without descending further.
        /// </summary>
        public override void visit(StatementList n) {
            Log(n);
            foreach (var st in n.statements)
                st.visit(this);
        }
    }

    /// <summary>
    /// Overrides nothing, so every call lands in the base Visitor; the tests expect this to
    /// complete for every node kind.
    /// </summary>
    class Silent : Visitor { }

    [Fact]
    public void MainBlockHoldsStatementsInOrder() {
        var decl = new VarDefStatement(new VarList("i"), VarType.Integer);
        var assign = new AssignStatement(new VarNode("i"), new IntConstExpression(0));
        var body = new StatementList(assign);
        var loop = new WhileStatement(new BoolConstExpression(false), body);
        // The same assign instance is reused as a child of several nodes; the assertions compare
        // references only.
        var ifElse = new IfStatement(new VarNode("b"), assign, new EmptyStatement());
        var ifOnly = new IfStatement(new VarNode("b"), assign);
        var empty = new EmptyStatement();
        var main = new MainBlock(decl);
        foreach (var st in new Statement[] { assign, loop, ifElse, ifOnly, empty })
            main.Add(st);

        // The statement passed to the MainBlock constructor comes first, followed by the Add calls
        // in order.
        Assert.Equal(new Statement[] { decl, assign, loop, ifElse, ifOnly, empty }, main.statements.statements);
        Assert.Same(body, loop.Body);
        Assert.IsType<EmptyStatement>(ifElse.ElseBody);
        Assert.Same(assign, ifOnly.ThenBody);
        // The two-argument IfStatement constructor leaves ElseBody null.
        Assert.Null(ifOnly.ElseBody);
    }

    [Fact]
    public void ExpressionsKeepOperandsAndOperations() {
        // a[i] = -(x + 2) * 1.5, and the condition not true
        var sum = new BinaryExpression(new VarNode("x"), new IntConstExpression(2), Operation.plus);
        var neg = new UnaryExpression(sum, Operation.minus);
        var product = new BinaryExpression(neg, new DoubleConstExpression(1.5), Operation.mult);
        var assign = new AssignStatement(new VarWithIndex("a", new VarNode("i")), product);
        var cond = new UnaryExpression(new BoolConstExpression(true), Operation.not);

        // Assert.IsType returns the node cast to the checked type, which lets each step below
        // drill one level deeper into the tree.
        var target = Assert.IsType<VarWithIndex>(assign.To);
        Assert.Equal("a", target.Name);
        Assert.Equal("i", Assert.IsType<VarNode>(target.index).Name);
        var mult = Assert.IsType<BinaryExpression>(assign.From);
        Assert.Equal(Operation.mult, mult.Op);
        Assert.Equal(1.5, Assert.IsType<DoubleConstExpression>(mult.Right).value);
        var minus = Assert.IsType<UnaryExpression>(mult.Left);
        Assert.Equal(Operation.minus, minus.Op);
        var plus = Assert.IsType<BinaryExpression>(minus.Expr);
        Assert.Equal(Operation.plus, plus.Op);
        Assert.Equal("x", Assert.IsType<VarNode>(plus.Left).Name);
        Assert.Equal(2, Assert.IsType<IntConstExpression>(plus.Right).value);
        Assert.Equal(Operation.not, cond.Op);
        Assert.True(Assert.IsType<BoolConstExpression>(cond.Expr).value);
    }

    [Fact]
    public void DeclarationsCarryTheirListsAndTypes() {
        var names = new VarList("x");
        names.Add("y");
        var len = new IntConstExpression(5);
        // An empty list filled through Add(name, index) should give the same shape as the
        // two-argument constructor.
        var arrays = new VarWithIndexList();
        arrays.Add("a", len);
        var plain = new VarDefStatement(names, VarType.Double);
        var indexed = new VarWithIndexDefStatement(arrays, VarType.Bool);

        Assert.Equal(new[] { "x", "y" }, names.Vars.ConvertAll(v => v.Name));
        var a = Assert.Single(arrays.Vars);
        Assert.Equal("a", a.Name);
        // The index expression is stored as the same instance that was passed in.
        Assert.Same(len, a.index);
        Assert.Same(names, plain.Names);
        Assert.Equal(VarType.Double, plain.Type);
        Assert.Same(arrays, indexed.Vars);
        Assert.Equal(VarType.Bool, indexed.Type);
    }

    [Fact]
    public void VisitorDispatchesOnEachNodesOwnClass() {
        var x = new VarNode("x");
        // Base classes such as SyntaxTreeNode, Statement, Expression and ConstExpression are
        // instantiated directly, so each of them needs a dispatch check too.
        var nodes = new List<SyntaxTreeNode> {
            new SyntaxTreeNode(), new Statement(), new EmptyStatement(),
            new AssignStatement(x, x), new WhileStatement(x, new EmptyStatement()),
            new IfStatement(x, new EmptyStatement()), new MainBlock(new EmptyStatement()),
            new VarList("x"), new VarWithIndexList("a", x), new Expression(),
            new BinaryExpression(x, x, Operation.plus), new UnaryExpression(x, Operation.not), x,
            new ConstExpression(), new BoolConstExpression(true), new IntConstExpression(1),
            new DoubleConstExpression(1.0), new VarWithIndex("a", x),
            new VarDefStatement(new VarList("x"), VarType.Integer),
            new VarWithIndexDefStatement(new VarWithIndexList("a", x), VarType.Integer),
        };
        foreach (var node in nodes) {
            var rec = new Recorder();
            node.visit(rec);
            // Exactly one entry, equal to the node's runtime class name, shows that dispatch picks
            // the node's own overload and that no child was visited.
            Assert.Equal(new[] { node.GetType().Name }, rec.Seen);
            node.visit(new Silent());
        }

        // Only the StatementList override walks its children; the while's own children stay unvisited.
        var list = new StatementList(new WhileStatement(x, new StatementList(new EmptyStatement())));
        list.Add(new AssignStatement(new VarWithIndex("a", x), x));
        var recorder = new Recorder();
        list.visit(recorder);
        // The nested StatementList inside the while and the a[i] inside the assignment are not
        // logged, because their parents' overrides do not descend.
        Assert.Equal(new[] { "StatementList", "WhileStatement", "AssignStatement" }, recorder.Seen);
    }

    [Fact]
    public void ListsPassedToConstructorsAreShared() {
        var callers = new List<Statement>();
        // The constructor keeps the caller's list, so Add on the StatementList shows up in
        // callers.
        var list = new StatementList(callers);
        var first = new EmptyStatement();
        list.Add(first);
        Assert.Same(first, Assert.Single(callers));

        // MainBlock wraps this same StatementList, so its Add also appends to callers after first.
        var main = new MainBlock(list);
        var second = new EmptyStatement();
        main.Add(second);
        Assert.Equal(new Statement[] { first, second }, callers);

        // The single-statement MainBlock constructor creates its own one-element list.
        Assert.Same(first, Assert.Single(new MainBlock(first).statements.statements));
    }
}
