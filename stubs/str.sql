-- Stand-in for T-SQL's STR(number): rounded to a whole number, right-aligned in 10 characters.
create or replace function str(numeric) returns text language sql immutable as $$ select lpad(round($1)::text, 10) $$;
