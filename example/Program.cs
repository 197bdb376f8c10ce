/*
 * Prints a syntax tree back as source text, and builds one sample program to print. Printer walks
 * the tree itself: each visit override writes its own tokens and then calls visit on its children
 * in source order. All output goes straight to the console. The only state carried between calls
 * is the indentation depth. Main assembles declarations, assignments, a while loop and two ifs
 * through small factory helpers, then hands the root block to a new Printer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SyntaxTree;

namespace Example {
    /// <summary>
    /// Prints a tree back as source text, one statement a line; it visits the children itself.
    /// </summary>
    public class Printer : Visitor {
        /// <summary>
        /// Current nesting level, printed as four spaces per level; only the StatementList override
        /// changes it, and it restores it before returning.
        /// </summary>
        private int depth = 0;

        /// <summary>
        /// Operators without a symbol here fall back to the enum member's name, so Operation.and
        /// prints as the word "and".
        /// </summary>
        private static string Text(Operation op) => op switch {
            Operation.plus => "+", Operation.minus => "-", Operation.mult => "*", Operation.div => "/",
            Operation.lt => "<", Operation.gt => ">", Operation.le => "<=", Operation.ge => ">=",
            Operation.eq => "==", Operation.ne => "!=", _ => op.ToString(),
        };
        /// <summary>
        /// Any VarType other than Integer or Double prints as "bool".
        /// </summary>
        private static string Text(VarType type) => type switch {
            VarType.Integer => "int", VarType.Double => "double", _ => "bool",
        };

        /// <summary>
        /// A binary operand of another expression prints in parentheses.
        /// </summary>
        private void Operand(Expression e) {
            // For example, s + a[i] / 2.0 prints as s + (a[i] / 2.0); constants, variables and
            // unary operands stay bare.
            if (e is BinaryExpression) Console.Write("(");
            e.visit(this);
            if (e is BinaryExpression) Console.Write(")");
        }

        /// <summary>
        /// Statements write no trailing newline of their own; this loop supplies the indent before
        /// each statement and the line break after it.
        /// </summary>
        private void Lines(List<Statement> statements) {
            foreach (var st in statements) {
                Console.Write(new string(' ', 4 * depth));
                st.visit(this);
                Console.WriteLine();
            }
        }
        /// <summary>
        /// The top-level block prints at depth 0 with no braces around it.
        /// </summary>
        public override void visit(MainBlock block) => Lines(block.statements.statements);
        public override void visit(StatementList list) {
            // The opening brace stays on the header's line, e.g. "while (i < n) {".
            Console.WriteLine("{");
            depth++;
            Lines(list.statements);
            depth--;
            // The closing brace is indented to the outer level, and the enclosing Lines call ends
            // its line.
            Console.Write(new string(' ', 4 * depth) + "}");
        }
        /// <summary>
        /// Printed bare, so an empty else branch reads "else ;".
        /// </summary>
        public override void visit(EmptyStatement st) => Console.Write(";");
        public override void visit(AssignStatement st) {
            st.To.visit(this);
            Console.Write(" = ");
            st.From.visit(this);
            Console.Write(";");
        }
        public override void visit(WhileStatement st) {
            Console.Write("while (");
            st.Condition.visit(this);
            Console.Write(") ");
            st.Body.visit(this);
        }
        public override void visit(IfStatement st) {
            Console.Write("if (");
            st.Condition.visit(this);
            Console.Write(") ");
            st.ThenBody.visit(this);
            // A two-argument IfStatement leaves ElseBody null, and then no else part is written.
            if (st.ElseBody != null) {
                Console.Write(" else ");
                st.ElseBody.visit(this);
            }
        }
        /// <summary>
        /// Produces lines such as "int i, n;" or, for indexed lists, "int a[5];".
        /// </summary>
        private void Declare(VarType type, SyntaxTreeNode names) {
            Console.Write(Text(type) + " ");
            names.visit(this);
            Console.Write(";");
        }
        public override void visit(VarDefStatement st) => Declare(st.Type, st.Names);
        public override void visit(VarWithIndexDefStatement st) => Declare(st.Type, st.Vars);
        /// <summary>
        /// Generic so plain and indexed variable lists share the comma-separated output.
        /// </summary>
        private void Names<T>(List<T> vars) where T : VarNode {
            for (int i = 0; i < vars.Count; i++) {
                if (i > 0) Console.Write(", ");
                vars[i].visit(this);
            }
        }
        public override void visit(VarList list) => Names(list.Vars);
        public override void visit(VarWithIndexList list) => Names(list.Vars);

        public override void visit(BinaryExpression e) {
            Operand(e.Left);
            Console.Write(" " + Text(e.Op) + " ");
            Operand(e.Right);
        }
        public override void visit(UnaryExpression e) {
            // The word "not" gets a trailing space; other unary operators sit directly against
            // their operand, e.g. "not (s <= 10)" but "-s".
            Console.Write(e.Op == Operation.not ? "not " : Text(e.Op));
            Operand(e.Expr);
        }
        public override void visit(VarNode e) => Console.Write(e.Name);
        public override void visit(VarWithIndex e) {
            Console.Write(e.Name + "[");
            e.index.visit(this);
            Console.Write("]");
        }
        public override void visit(BoolConstExpression e) => Console.Write(e.value ? "true" : "false");
        public override void visit(IntConstExpression e) => Console.Write(e.value);
        /// <summary>
        /// The format keeps at least one decimal digit, so 2.0 prints as "2.0" rather than "2" and
        /// 0.5 as "0.5"; the invariant culture forces a '.' separator.
        /// </summary>
        public override void visit(DoubleConstExpression e) =>
            Console.Write(e.value.ToString("0.0###############", CultureInfo.InvariantCulture));
    }

    public static class Program {
        static VarNode V(string name) => new VarNode(name);
        static IntConstExpression I(int value) => new IntConstExpression(value);
        /// <summary>
        /// Takes the operator between its operands for readability and reorders them to the
        /// constructor's (left, right, op) order.
        /// </summary>
        static BinaryExpression B(Expression left, Operation op, Expression right) => new BinaryExpression(left, right, op);
        /// <summary>
        /// Each call builds a fresh a[i] node, so the two uses in the loop body do not share one
        /// instance.
        /// </summary>
        static VarWithIndex Ai() => new VarWithIndex("a", V("i"));

        public static void Main() {
            var ints = new VarList("i");
            ints.Add("n");
            // The MainBlock constructor takes the first statement; each Add appends, so statements
            // print in the order they are added here.
            var main = new MainBlock(new VarDefStatement(ints, VarType.Integer));
            main.Add(new VarDefStatement(new VarList("s"), VarType.Double));
            main.Add(new VarDefStatement(new VarList(V("big")), VarType.Bool));
            main.Add(new VarWithIndexDefStatement(new VarWithIndexList("a", I(5)), VarType.Integer));
            main.Add(new AssignStatement(V("n"), I(5)));
            main.Add(new AssignStatement(V("i"), I(0)));
            main.Add(new AssignStatement(V("s"), new DoubleConstExpression(0.5)));

            // These three assignments print inside braces one level deeper, as the body of the
            // while loop.
            var body = new StatementList(new AssignStatement(Ai(), B(V("i"), Operation.mult, V("i"))));
            body.Add(new AssignStatement(V("s"),
                B(V("s"), Operation.plus, B(Ai(), Operation.div, new DoubleConstExpression(2.0)))));
            body.Add(new AssignStatement(V("i"), B(V("i"), Operation.plus, I(1))));
            main.Add(new WhileStatement(B(V("i"), Operation.lt, V("n")), body));

            main.Add(new AssignStatement(V("big"),
                new UnaryExpression(B(V("s"), Operation.le, I(10)), Operation.not)));
            main.Add(new IfStatement(V("big"),
                new AssignStatement(V("s"), new UnaryExpression(V("s"), Operation.minus)), new EmptyStatement()));
            // The inner comparison is a binary operand, so this prints as "if ((s > 0) and true) i
            // = 0;".
            main.Add(new IfStatement(B(B(V("s"), Operation.gt, I(0)), Operation.and, new BoolConstExpression(true)),
                new AssignStatement(V("i"), I(0))));

            main.visit(new Printer());
        }
    }
}
