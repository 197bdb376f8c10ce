/*
 * Defines the syntax tree for a small language of statements and expressions, plus a Visitor base
 * class with one empty virtual overload per node type. Each node class overrides visit(Visitor)
 * with visitor.visit(this). Inside each override, this has that class's static type, so overload
 * resolution picks the matching Visitor method, which gives double dispatch without casts. Nodes
 * never walk their own children, so a visitor that wants to descend must call visit on fields such
 * as Left, Right, Body or statements itself.
 */
using System.Collections.Generic;

namespace SyntaxTree {
    /// <summary>
    /// Every overload is empty, so a subclass overrides only the node types it cares about and
    /// silently ignores the rest. Overloads are chosen at compile time, so a new node class needs
    /// its own overload here and its own visit override. Without them, it reaches the overload of
    /// its nearest base type.
    /// </summary>
    public abstract class Visitor { 
        public virtual void visit(SyntaxTreeNode _SyntaxTreeNode) { }

        public virtual void visit(Statement _Statement) { }
        
        public virtual void visit(AssignStatement _AssignStatement) { }
        public virtual void visit(WhileStatement _WhileStatement) { }
        public virtual void visit(EmptyStatement _EmptyStatement) { }
        public virtual void visit(MainBlock _MainBlock) { }
        public virtual void visit(VarList _VarList) { }
        public virtual void visit(StatementList _StatementList) { }
        public virtual void visit(VarWithIndexList _VarWithIndexList) { }
        public virtual void visit(IfStatement _IfStatement) { }

        public virtual void visit(Expression _Expression) { }
        public virtual void visit(BinaryExpression _BinaryNode) { }
        public virtual void visit(UnaryExpression _UnaryNode) { }
        public virtual void visit(VarNode _VarNode) { }
        public virtual void visit(ConstExpression _ConstNode) { }
        public virtual void visit(BoolConstExpression _BoolConstNode) { }
        public virtual void visit(IntConstExpression _IntConstNode) { }
        public virtual void visit(DoubleConstExpression _DoubleConstNode) { }
        public virtual void visit(VarWithIndex _VarWithIndex) { }
        public virtual void visit(VarDefStatement _VarDefStatement) { }
        public virtual void visit(VarWithIndexDefStatement _VarWithIndexDefStatement) { }
    }

    public class SyntaxTreeNode {
        public SyntaxTreeNode() {
        }
        /// <summary>
        /// Here this is typed as SyntaxTreeNode, so this call reaches visit(SyntaxTreeNode). That
        /// is why every subclass repeats the same one-line override.
        /// </summary>
        public virtual void visit(Visitor visitor) => visitor.visit(this);
    }

    public class Statement : SyntaxTreeNode {
        public override void visit(Visitor vis) => vis.visit(this);
    }

    public class EmptyStatement: Statement {
        public EmptyStatement() { }
        public override void visit(Visitor vis) => vis.visit(this);
    }
    /// <summary>
    /// Оператор присваивания 
    /// </summary>
    public class AssignStatement: Statement {
        public Expression From;
        public VarNode To;
        /// <summary>
        /// To is typed VarNode, and VarWithIndex derives from VarNode, so the target may also be an
        /// indexed element.
        /// </summary>
        public AssignStatement(VarNode to, Expression from) { 
            To = to;
            From = from;
        }
        public override void visit(Visitor vis) => vis.visit(this);
    }

    /// <summary>
    /// Оператор Цикла пока
    /// </summary>
    public class WhileStatement: Statement {
        public Expression Condition;
        /// <summary>
        /// Body holds a single Statement. A loop with several statements gets a StatementList,
        /// which is itself a Statement.
        /// </summary>
        public Statement Body;
        public WhileStatement(Expression condition, Statement body) {
            Condition = condition;
            Body = body;
        }
        public override void visit(Visitor vis) => vis.visit(this);
    }
    /// <summary>
    /// Условный оператор
    /// </summary>
    public class IfStatement : Statement {

        public Expression Condition;
        public Statement ThenBody;
        public Statement ElseBody;

        /// <summary>
        /// ElseBody stays null with this constructor, so visitors must check it before descending.
        /// </summary>
        public IfStatement(Expression condition, Statement thenbody) {
            Condition = condition;
            ThenBody = thenbody;
        }

        public IfStatement(Expression condition, Statement thenbody, Statement elsebody) {
            Condition = condition;
            ThenBody = thenbody;
            ElseBody = elsebody;
        }

        public override void visit(Visitor vis) => vis.visit(this);
    }

    /// <summary>
    /// Блок операторов
    /// </summary>
    public class StatementList : Statement {
        public List<Statement> statements = new List<Statement>();
        public StatementList() { }
        /// <summary>
        /// Stores the caller's list reference itself, so later changes made through either
        /// reference affect the same list.
        /// </summary>
        public StatementList(List<Statement> statements) {
            this.statements = statements;
        }
        public void Add(Statement st) {
            statements.Add(st);
        }

        /// <summary>
        /// Adds to the list created by the field initializer, so the block holds exactly this one
        /// statement.
        /// </summary>
        public StatementList(Statement statement) {
            Add(statement);
        }
        public override void visit(Visitor visitor) => visitor.visit(this);
    }

    /// <summary>
    /// Блок главной программы main
    /// </summary>
    public class MainBlock : SyntaxTreeNode {
        /// <summary>
        /// MainBlock derives from SyntaxTreeNode rather than Statement, so it cannot be placed
        /// inside a StatementList or used as a loop body.
        /// </summary>
        public StatementList statements = new StatementList();
        public MainBlock() { }
        public MainBlock(StatementList statements) {
            this.statements = statements;
        }
        public static MainBlock Create(StatementList statements) {
            return new MainBlock(statements);
        }
        public void Add(Statement st) {
            statements.Add(st);
        }

        public MainBlock(Statement statement) {
            Add(statement);
        }
        public override void visit(Visitor visitor) => visitor.visit(this);
    }

    public class VarList : SyntaxTreeNode {
        private List<VarNode> vars = new List<VarNode>();
        public VarList() { }
        public VarList(List<VarNode> vars) {
            this.vars = vars;
        }
        /// <summary>
        /// The getter returns the live list, so items added through Vars and through Add end up in
        /// the same list. The setter swaps the whole list out.
        /// </summary>
        public List<VarNode> Vars { get => vars; set => vars = value; }
        public void Add(VarNode var) {
            vars.Add(var);
        }
        public VarList(VarNode var) {
            Add(var);
        }
        /// <summary>
        /// Wraps the name in a plain VarNode, with no index.
        /// </summary>
        public void Add(string name) {
            Add(new VarNode(name));
        }
        public VarList(string name) {
            Add(name);
        }

        public override void visit(Visitor visitor) => visitor.visit(this);
    }

    public class VarWithIndexList : SyntaxTreeNode {
        private List<VarWithIndex> vars = new List<VarWithIndex>();
        public VarWithIndexList() { }
        public VarWithIndexList(List<VarWithIndex> vars) {
            this.vars = vars;
        }
        public List<VarWithIndex> Vars { get => vars; set => vars = value; }
        public void Add(VarWithIndex var) {
            vars.Add(var);
        }
        public VarWithIndexList(VarWithIndex var) {
            Add(var);
        }
        /// <summary>
        /// The len expression is stored in the index field of the new VarWithIndex. A declared
        /// length and an element access therefore share one field.
        /// </summary>
        public void Add(string name, Expression len) {
            Add(new VarWithIndex(name, len));
        }
        public VarWithIndexList(string name, Expression len) {
            Add(name, len);
        }

        public override void visit(Visitor visitor) => visitor.visit(this);
    }

    /// <summary>
    /// Binary and unary nodes share this enum. Neither constructor checks which member it receives,
    /// so consumers decide which operations are meaningful where.
    /// </summary>
    public enum Operation { plus, minus, mult, div, or, and, not, lt, gt, le, ge, eq, ne }

    public class Expression: SyntaxTreeNode { 
        public override void visit(Visitor vis) => vis.visit(this);
    }

    /// <summary>
    /// For a &lt; b, Left is a, Right is b and Op is Operation.lt. Evaluation order between the
    /// sides is left to the visitor.
    /// </summary>
    public class BinaryExpression: Expression {
        public Expression Left;
        public Expression Right;
        public Operation Op;
        public BinaryExpression(Expression left, Expression right, Operation op) {
            Left = left; Right = right; Op = op;
        }
        public override void visit(Visitor vis) => vis.visit(this);
    }

    public class UnaryExpression: Expression {
        public Expression Expr;
        public Operation Op;
        public UnaryExpression(Expression expr, Operation op) {
            Expr = expr; Op = op;
        }
        public override void visit(Visitor vis) => vis.visit(this);
    }

    public class VarNode: Expression {
        public string Name;
        public VarNode(string nm) {
            Name = nm;
        }
        public override void visit(Visitor vis) => vis.visit(this);
    }

    /// <summary>
    /// Carries no value itself; the typed subclasses below each hold one in a field named value. A
    /// visitor can override visit(ConstExpression), but typed constants dispatch to their own
    /// overloads instead.
    /// </summary>
    public class ConstExpression: Expression {
        public ConstExpression() { }
        public override void visit(Visitor vis) => vis.visit(this);
    }

    public class BoolConstExpression: ConstExpression {
        public bool value;
        public BoolConstExpression(bool val) {
            value = val;
        }
        public override void visit(Visitor vis) => vis.visit(this);
    }
    public class IntConstExpression: ConstExpression {
        public int value;
        public IntConstExpression(int val) {
            value = val;
        }
        public override void visit(Visitor vis) => vis.visit(this);
    }
    public class DoubleConstExpression: ConstExpression {
        public double value;
        public DoubleConstExpression(double val) {
            value = val;
        }
        public override void visit(Visitor vis) => vis.visit(this);
    }

    /// <summary>
    /// Because this override exists, an indexed variable reaches visit(VarWithIndex) and not
    /// visit(VarNode). A visitor overriding only visit(VarNode) therefore does nothing for indexed
    /// variables.
    /// </summary>
    public class VarWithIndex: VarNode {
        public Expression index;
        public VarWithIndex(string nm, Expression index) : base(nm)
        {
            this.index = index;
        }

        public override void visit(Visitor vis) => vis.visit(this);
    }

    /// <summary>
    /// The trailing comma is allowed by C# and adds no member, so there are three types.
    /// </summary>
    public enum VarType { Integer, Double, Bool, }

    public class VarDefStatement : Statement { 
        public VarType Type;
        /// <summary>
        /// The constructor always overwrites this initialized list with its argument, which may be
        /// null.
        /// </summary>
        public VarList Names = new VarList();
        public VarDefStatement(VarList names, VarType type) {
            Type = type;
            Names = names;
        }

        public override void visit(Visitor vis) => vis.visit(this);
    }

    public class VarWithIndexDefStatement:Statement {
        public VarType Type;
        public VarWithIndexList Vars = new VarWithIndexList();
        /// <summary>
        /// Parameters share the field names, so this. is needed to assign the fields rather than
        /// the parameters to themselves.
        /// </summary>
        public VarWithIndexDefStatement(VarWithIndexList Vars, VarType Type) {
            this.Vars = Vars;
            this.Type = Type;
        }

        public override void visit(Visitor vis) => vis.visit(this);

    }

}
